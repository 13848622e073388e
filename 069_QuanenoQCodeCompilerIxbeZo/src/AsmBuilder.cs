/*
 * Builds the assembly output for a compiled program and records the outcome on the given result
 * object. It first attaches SPI flash sizes, stops if the result is not Success, and downgrades to
 * Warning with the program's messages when code generation is not possible. Otherwise it renders
 * the assembly file, then the user RAM file, and reports full progress. Any exception becomes an
 * internal compiler error carrying the stack trace.
 */
using System;
using System.Diagnostics;
using System.IO;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.CodeGen;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.IxbeZo
{
    /// <summary>
    /// This class uses Render stack to produce assembly text output.
    /// it also handles build error and exception cases.
    /// </summary>
    class AsmBuilder
    {
        internal void Build(IxbeZoBuildingResult result, IServiceProvider provider, Quaneno.Core.IProgressHandler progress)
        {
            try
            {
                var fileIo = provider.GetService<IFileIoService>();
                var fileMgr = provider.GetService<IIntermediateFileService>();
                var program = provider.GetService<QCodeProgram>();

                #region Check the do SPI result.
                attachSpiBuildResult(result, provider);
                // A result that is not Success here ends the build before any output file is
                // opened.
                if (result.Result != CompileResultCode.Success)
                {
                    return;
                }
                #endregion

                #region check whether the source can be converted to IxbeZo integer
                if (!program.CanCodeGen)
                {
                    foreach (var m in program.Messages) result.AddMessage(m);
                    result.Result = CompileResultCode.Warning;  // warning result.
                    return;
                }
                #endregion
                using (var os = fileIo.AsmOutput.Open())
                {
                    // render seed code to the assembly file stream.
                    var render = new Renderer(program, provider, os);
                    // Rendering reports through a handler built with bounds 85 and 100; the
                    // explicit ProgressChange(100) below marks completion only after the user RAM
                    // file is also written.
                    render.Render(new RangeProgressHandler(progress, 85, 100));
                }

                // Reached only when assembly rendering did not throw; the assembly stream has
                // already been disposed by the using block above.
                using (var os = fileIo.UserRamOutput.Open())
                {
                    var userRamRender = new UserRamRenderer();
                    userRamRender.Write(os, provider.GetService<IRegisterService>(), provider.GetService<IProgramConfigService>());
                }

                progress.ProgressChange(100);
            }
            catch (Exception ex)
            {
                var errMgr = provider.GetService<IMessageProvider>();
                result.Result = CompileResultCode.Exception;
                // The stack trace, not the exception message, is formatted into the looked-up
                // message text, and the error carries no source location.
                result.Msgs.Add(
                    new QCodeError(Syntax.Location.NO_LOCATION,string.Format(errMgr.GetMessage(QCodeErrorId.InternalCompilerError), ex.StackTrace),
                    QCodeErrorId.InternalCompilerError));
            }
        }

        /// <summary>
        /// Does nothing when the program has no SPI file or the converted target file is absent;
        /// otherwise the used size is the target file's length in bytes, so a 4096-byte file gives
        /// 4096, and a MaxSpiFlashSize of 0 leaves MaxSpiSizeInByte at its default.
        /// </summary>
        private void attachSpiBuildResult(IxbeZoBuildingResult result, IServiceProvider provider)
        {
            if (provider.GetService<QCodeProgram>().SpiFile == null) return;

            var spiConvertedResult = provider.GetService<IConvertedResultService>().GetSpiInfo();
            if (spiConvertedResult != null && System.IO.File.Exists(spiConvertedResult.TargetFileName))
            {
                var spiBuildResult = new SpiFlashBuildingResult();
                spiBuildResult.UsedSpiSizeInByte = (int)new FileInfo(spiConvertedResult.TargetFileName).Length;
                if (spiConvertedResult.MaxSpiFlashSize != 0) spiBuildResult.MaxSpiSizeInByte = (int)spiConvertedResult.MaxSpiFlashSize;
                result.Inject(typeof(ISpiFlashBuildingResult), spiBuildResult);
            }
        }
    }
}
