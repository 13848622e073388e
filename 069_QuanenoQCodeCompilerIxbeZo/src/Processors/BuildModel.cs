/*
 * Parses the script from the input file into the build result, and hands the parser the service
 * provider.
 */
using System;
using System.Threading;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    /// <summary>
    /// Build step that reads the script and builds the program model from it.
    /// </summary>
    internal class BuildModel : IProcessor
    {
        public int ProgressFactor
        {
            get { return 5; }
        }

        public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress = null)
        {
            var io = provider.GetService<IFileIoService>();
            var parser = new Parser();
            // Left unset when no handler is given, so the parser keeps its own default.
            if (progress != null)
            {
                parser.ProgressHandler = progress;
            }
            // The stream is disposed when parsing ends, including when Parse throws.
            using (var src = io.QcInput.Open())
            {
                parser.Parse(src, provider, result);
            }
        }
    }
}
