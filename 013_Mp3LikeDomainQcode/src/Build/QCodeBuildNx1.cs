/*
 * Builds a QCode project for the NX1 series and returns a QCodeBuildResult. Build first checks
 * that the NX1 assembler is installed and newer than 3.19, and returns that check's Error result
 * without compiling if it fails. Otherwise it compiles with SPI flash data packing turned on and
 * reads ROM usage. On failure it reports compiler errors unless the ROM overflowed. On success it
 * copies the packed "_Pack.bin" output to the requested binary path and removes the other
 * intermediate files. Copy failures become an Error result, and disposal errors are captured and
 * ignored so they do not change the outcome.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Quaneno.Mp3Like.Core.Build;
using Quaneno.Mp3Like.Core.Build.BuildError;
using Quaneno.Mp3Like.Core.Build.BuildResult;
using Quaneno.Mp3Like.Core.Domain;
using Quaneno.Mp3Like.Core.Dictionary;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Utils;
using Quaneno.QCode.Compiler;
using Quaneno.Tools;

namespace Mp3Like.Domain.Qcode.Build
{
    class QCodeBuildNx1 : AbstractDomainObject, IBuild
    {
        public Quaneno.Mp3Like.Core.Build.BuildResult.AbstractBuildResult Build(Quaneno.Core.MaskRomId icBody, string projectPath, string binFilePath)
        {
            var projectFile = projectPath;
            var binFile = binFilePath;
            var assemblyPathName = GetDalsafenNx1Path();
            // The check runs before any build service exists, so the early return has nothing to
            // dispose. The paths are filled in so the caller can tell which build failed.
            var resultAsmCheck = CheckAssembler(assemblyPathName);
            if (resultAsmCheck.Result == ResultType.Error)
            {
                resultAsmCheck.ProjectFilePath = projectFile;
                resultAsmCheck.BinFilePath = binFile;

                return resultAsmCheck;

            }
            var buildService = new Quaneno.QCode.Wpf.Service.BuildService();
            var config = buildService.CreateConfig(new Quaneno.QCode.Core.Service.ChipService());
            // Packing is switched on here; the copy step below expects the packed "_Pack.bin"
            // output that goes with it.
            config.PackSpiFlashData = true;
            var builder = new QCodeBuilder();
            var message = builder.Build(projectFile, config);

            // ROM usage is read before the result is checked, so failed builds also report the
            // words they used (none when the assembler did not run).
            var romSizeResult = message.GetExtraResult<IRomUsageResult>();
            // Both sizes fall back to zero when no IRomUsageResult was attached.
            var usedProgramRomSize = romSizeResult?.ProgramRomSizeInWord ?? 0;
            var usedDataRomSize = romSizeResult?.DataRomSizeInWord ?? 0;

            if (message.Result != CompileResultCode.Success)
            {
                var buildResultError = new QCodeBuildResult
                {
                    ProjectFilePath = projectFile,
                    BinFilePath = binFile,
                    Result = ResultType.Error
                };

                // For OVER_ROM_SIZE, Errors stays empty; IsOverRomSize and the used sizes carry
                // the information instead.
                bool overRomSize = message.Result == CompileResultCode.OVER_ROM_SIZE;
                if (!overRomSize)
                {
                    var errors = CompilerMessageHandler(projectPath, message.Messages);
                    buildResultError.Errors.AddRange(errors);
                }

                buildResultError.IsOverRomSize = overRomSize;
                buildResultError.UsedProgramRomSize = usedProgramRomSize;
                buildResultError.UsedDataRomSize = usedDataRomSize;

                // A disposal failure is only stored in a local, so the error result is still
                // returned.
                try
                {
                    buildService.Dispose();
                }
                catch (Exception ex)
                {
                    var t = ex.Message;
                }

                return buildResultError;
            }

            // All intermediate names derive from the project path. For C:\p\song.qcp they are
            // song.bin, song.htm, song.dbg, song_SPI.bin, song_SPI_NY.bin, song_SPI_NY.htm and
            // song_Pack.bin, all in C:\p. The names joined with "\\" assume Windows separators.
            string tempBinFile = Path.ChangeExtension(projectPath, "bin");
            string tempHtmlFile = Path.ChangeExtension(projectPath, "htm");
            string tempDebugFile = Path.ChangeExtension(projectPath, "dbg");
            string tempSpiBinFile = Path.GetDirectoryName(projectPath) + "\\" + Path.GetFileNameWithoutExtension(projectPath) + "_SPI.bin";
            string tempSpiNyBinFile = Path.GetDirectoryName(projectPath) + "\\" + Path.GetFileNameWithoutExtension(projectPath) + "_SPI_NY.bin";
            string tempSpiNyHtmlFile = Path.GetDirectoryName(projectPath) + "\\" + Path.GetFileNameWithoutExtension(projectPath) + "_SPI_NY.htm";
            string tempPackBinFile = Path.GetDirectoryName(tempBinFile) + "\\" + Path.GetFileNameWithoutExtension(tempBinFile) + "_Pack.bin";

            // The .htm, .dbg and three SPI files are always deleted, whether or not a copy
            // happens.
            var deleteFiles = new List<string> { tempHtmlFile, tempDebugFile, tempSpiBinFile, tempSpiNyBinFile, tempSpiNyHtmlFile };
            string copyError = null;

            // With no pack file, nothing is copied and the build still reports Success.
            if (!String.IsNullOrEmpty(tempPackBinFile) && File.Exists(tempPackBinFile))
            {
                //copy temp bin to build folder
                if (Path.GetDirectoryName(tempPackBinFile) != Path.GetDirectoryName(binFile))
                {
                    // When the target is in another folder, both the pack file and the temporary
                    // .bin are removed after a successful copy.
                    try
                    {
                        File.Copy(tempPackBinFile, binFile, true);
                        deleteFiles.Add(tempPackBinFile);
                        deleteFiles.Add(tempBinFile);
                    }
                    catch (Exception ex)
                    {
                        copyError = ex.Message;
                    }
                }
                else
                {
                    // In the same folder the target may be the temporary .bin itself. That file is
                    // deleted first and not listed for deletion afterwards, so the copied pack
                    // content survives under that name. A failure in either step is reported as
                    // copyError.
                    try
                    {
                        FileUtility.DeleteFile(tempBinFile);
                        File.Copy(tempPackBinFile, binFile, true);
                        deleteFiles.Add(tempPackBinFile);
                    }
                    catch (Exception ex)
                    {
                        copyError = ex.Message;
                    }
                }
            }

            // Runs after a copy failure too. In that case the pack file and the temporary .bin are
            // not in the list and stay on disk.
            FileUtility.DeleteFiles(deleteFiles);

            try
            {
                buildService.Dispose();
            }
            catch (Exception ex)
            {
                var t = ex.Message;
            }

            // Result is Error only when a copy step threw.
            var buildResult = new QCodeBuildResult
            {
                ProjectFilePath = projectFile,
                BinFilePath = binFile,
                Result = copyError == null ? ResultType.Success : ResultType.Error,
                UsedProgramRomSize = usedProgramRomSize,
                UsedDataRomSize = usedDataRomSize
            };

            if (copyError != null)
            {
                // The failure is reported against the target path.
                buildResult.Errors.Add(new DefaultBuildError(binFile, copyError));
            }

            return buildResult;
        }


        /// <summary>
        /// Returns an empty string when the NX1 assembler is not installed, which CheckAssembler
        /// treats as missing.
        /// </summary>
        private string GetDalsafenNx1Path()
        {
            string pathname = string.Empty;
            var toolId = ToolId.Asm_Nx1Series;
            if (ToolInfoManager.CheckToolInstalled(toolId) == false)
            {
                return pathname;
            }

            var toolInfo = ToolInfoManager.GetInfo(toolId);
            return toolInfo.ExecutableName;
        }


        /// <summary>
        /// Checks that the file exists and then the version, returning at the first failure with
        /// IsNyAsmError set and one error message. CompareTo(3, 19) &lt;= 0 rejects 3.19 and below,
        /// so 3.20 is the first accepted version, as the message states. Unlike the NYASM check, no
        /// IC body support is checked.
        /// </summary>
        private QCodeBuildResult CheckAssembler(string assemblerPathName)
        {
            var errors = new List<DefaultBuildError>();
            var buildResult = new QCodeBuildResult();

            var requiredToolId = ToolId.Asm_Nx1Series;
            var requiredToolName = "DALSAFEN_NX1";
            if (assemblerPathName == string.Empty || !File.Exists(assemblerPathName))
            {
                string message = string.Format(MessageDictionary.GetMessage(28), requiredToolName);
                errors.Add(new DefaultBuildError(assemblerPathName, message));

                buildResult.Result = ResultType.Error;
                buildResult.Errors.AddRange(errors);
                buildResult.IsNyAsmError = true;
                return buildResult;
            }

            var toolInfo = ToolInfoManager.GetInfo(requiredToolId);
            if (toolInfo.Version.CompareTo(3, 19) <= 0)
            {
                string message = string.Format(MessageDictionary.GetMessage(29), "3.20", requiredToolName);
                errors.Add(new DefaultBuildError(assemblerPathName, message));
                buildResult.Result = ResultType.Error;
                buildResult.Errors.AddRange(errors);
                buildResult.IsNyAsmError = true;
                return buildResult;
            }

            buildResult.Result = ResultType.Success;
            return buildResult;
        }

        /// <summary>
        /// Produces one error per compiler message, in order, each tied to the project file.
        /// </summary>
        private IEnumerable<DefaultBuildError> CompilerMessageHandler(string fileName, IEnumerable<QCodeMessage> messages)
        {
            var errors = new List<DefaultBuildError>();
            foreach (var msg in messages)
            {
                errors.Add(ConvertToBuildError(fileName, msg));
            }

            return errors;
        }

        /// <summary>
        /// A null message yields an error with an empty file name. Otherwise the error holds the
        /// file name and the message text.
        /// </summary>
        private DefaultBuildError ConvertToBuildError(string fileName, QCodeMessage compileMessage)
        {
            if (compileMessage == null)
            {
                return new DefaultBuildError(string.Empty);
            }

            int line = compileMessage.Location.StartLine;
            int startColumn = compileMessage.Location.StartCol;
            int endLine = compileMessage.Location.EndLine;
            int endColumn = compileMessage.Location.EndCol;
            return new DefaultBuildError(fileName, compileMessage.Message);
        }

    }
}
