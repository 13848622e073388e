/*
 * Produces the output .bin from the assembler's .bin next to the assembly file and adds two text
 * lines naming the compiler and kernel versions. Any failure inside the copy becomes an internal
 * error result with a message, not an exception.
 */
using System;
using System.IO;
using System.Threading;
using Quaneno.Bin;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    /// <summary>
    /// Writes the final .bin beside the script: the assembler's .bin with the compiler and kernel
    /// versions annexed.
    /// </summary>
    internal class CopyResultFiles : IProcessor
    {
        public int ProgressFactor
        {
            get { return 1; }
        }

        public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress = null)
        {
            var io = provider.GetService<IFileIoService>();
            var assembled = Path.ChangeExtension(io.AsmFileName, ".bin");
            // When both names point to the same file, compared case-insensitively, nothing is
            // written; going on would delete the assembled file below before it is read.
            if (string.Compare(Path.GetFullPath(assembled), Path.GetFullPath(io.BinFileName), true) == 0)
            {
                return;
            }
            try
            {
                if (File.Exists(io.BinFileName))
                {
                    File.Delete(io.BinFileName);
                }
                var annex = new string[]
                {
                    string.Format("{0} {1}", QuanenoAssemblyInfo.Product, QuanenoVersion.FullVersion),
                    string.Format("{0}.FwKernel {1}", QuanenoAssemblyInfo.Product, KernelVersion.Version)
                };
                BinFileManager.AnnexationToolInformation(assembled, io.BinFileName, annex);
            }
            catch (Exception)
            {
                // A failed delete or write ends here instead of propagating.
                result.Result = CompileResultCode.InternalError;
                result.ExtraMessages.Add(provider.GetService<IMessageProvider>().GetMessage(QCodeLogId.BIN_FILE_CANNOT_ACCESS));
            }
        }
    }
}
