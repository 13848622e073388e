/*
 * Compiles a QCode project and turns the outcome into a QCodeBuildResult. Build sets up a build
 * service config, compiles, and reads ROM usage first. On failure it converts compiler messages
 * into DefaultBuildError entries, except when the failure is ROM overflow. On success it copies
 * the binary that sits next to the project to the requested path, deletes leftover temporary
 * files, and reports a copy failure as an Error result. The build service is disposed on both the
 * failure and success paths. Private helpers look up the NYASM assembler and check that it is
 * installed, newer than 2.29 and not marked as unsupporting a given IC body.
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
    class QCodeBuild : AbstractDomainObject, IBuild
    {
        public Quaneno.Mp3Like.Core.Build.BuildResult.AbstractBuildResult Build(Quaneno.Core.MaskRomId icBody, string projectPath, string binFilePath)
        {
            var projectFile = projectPath;
            var binFile = binFilePath;
           
            var buildService = new Quaneno.QCode.Wpf.Service.BuildService();
            var config = buildService.CreateConfig(new Quaneno.QCode.Core.Service.ChipService());
            config.MandatoryOptionCheck = false;
            var builder = new QCodeBuilder();
            // The returned message carries the overall Result code, the compiler Messages and any
            // extra results such as ROM usage.
            var message = builder.Build(projectFile, config);

            // ROM usage is read before the result is checked, so failed builds also report how
            // many words they used (none when the assembler did not run).
            var romSizeResult = message.GetExtraResult<IRomUsageResult>();
            // The null-conditional with ?? 0 makes both sizes zero when the compile attached no
            // IRomUsageResult.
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

                // A ROM overflow adds no compiler messages to Errors. The caller learns of it
                // through IsOverRomSize and the used sizes. Any other failure code copies every
                // compiler message into Errors.
                bool overRomSize = message.Result == CompileResultCode.OVER_ROM_SIZE;
                if(!overRomSize)
                {
                    var errors = CompilerMessageHandler(projectPath, message.Messages);
                    buildResultError.Errors.AddRange(errors);
                }

                buildResultError.IsOverRomSize = overRomSize;               
                buildResultError.UsedProgramRomSize = usedProgramRomSize;
                buildResultError.UsedDataRomSize = usedDataRomSize;

                // A failure while disposing cannot replace the result being returned; its message
                // is only kept in a local.
                try
                {
                    buildService.Dispose();
                }
                catch(Exception ex)
                {
                    var t = ex.Message;
                }

                return buildResultError;
            }

            // The outputs are looked for beside the project file. For example, C:\p\song.qcp gives
            // C:\p\song.bin and C:\p\song.htm.
            string tempBinFile = Path.ChangeExtension(projectPath, "bin");
            string tempHtmlFile = Path.ChangeExtension(projectPath, "htm");

            // The .htm is always listed for deletion. The temporary binary is added only once it
            // has been copied.
            var deleteFiles = new List<string> { tempHtmlFile };
            string copyError = null;

            // With no temporary binary present, nothing is copied, copyError stays null, and the
            // build still reports Success.
            if (!String.IsNullOrEmpty(tempBinFile) && File.Exists(tempBinFile))
            {
                //copy temp bin to build folder
                if (Path.GetDirectoryName(tempBinFile) != Path.GetDirectoryName(binFile) ||
                    Path.GetFileName(tempBinFile) != Path.GetFileName(binFile))
                {
                    // This branch is reached only when the folder or the file name differs. When
                    // the requested path already is the temporary binary, it is neither copied
                    // onto itself nor deleted. The comparisons are plain string comparisons.
                    try
                    {
                        // A copy that fails leaves the temporary binary in place, and the build
                        // returns Error.
                        File.Copy(tempBinFile, binFile, true);
                        deleteFiles.Add(tempBinFile);
                    }
                    catch (Exception ex)
                    {
                        copyError = ex.Message;
                    }
                }
            }

            // Also runs after a failed copy, when the list holds only the .htm.
            FileUtility.DeleteFiles(deleteFiles);

            try
            {
                buildService.Dispose();
            }
            catch (Exception ex)
            {
                var t = ex.Message;
            }

            // Result is Success unless File.Copy threw.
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
                // The copy failure is reported against the target path, with the exception text as
                // its message.
                buildResult.Errors.Add(new DefaultBuildError(binFile, copyError));
            }

            return buildResult;
        }

        /// <summary>
        /// Returns an empty string when the tool is not installed; CheckAssembler treats that value
        /// as a missing assembler.
        /// </summary>
        private string GetNyAsmPath()
        {
            var toolId = ToolId.Nyasm_4_13;
            if (ToolInfoManager.CheckToolInstalled(toolId) == false)
            {
                return string.Empty;
            }

            var toolInfo = ToolInfoManager.GetInfo(toolId);
            return toolInfo.ExecutableName;
        }

        /// <summary>
        /// Runs three checks in order and returns at the first failure. Each failure gives an Error
        /// result with IsNyAsmError set and one error built from a MessageDictionary text plus the
        /// tool name. The version is taken from ToolInfoManager, not from the given path.
        /// CompareTo(2, 29) &lt;= 0 rejects 2.29 and below, so 2.29 fails and 2.30 passes, matching
        /// the "2.30" shown in the message.
        /// </summary>
        private QCodeBuildResult CheckAssembler(Quaneno.Core.MaskRomId icBody, string assemblerPathName)
        {
            var errors = new List<DefaultBuildError>();
            var buildResult = new QCodeBuildResult();

            var requiredToolId = ToolId.Nyasm_4_13;
            var requiredToolName = "NYASM";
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
            if (toolInfo.Version.CompareTo(2, 29) <= 0)
            {
                string message = string.Format(MessageDictionary.GetMessage(29), "2.30", requiredToolName);
                errors.Add(new DefaultBuildError(assemblerPathName, message));
                buildResult.Result = ResultType.Error;
                buildResult.Errors.AddRange(errors);
                buildResult.IsNyAsmError = true;
                return buildResult;
            }

            var nyasmTool = new Quaneno.Tools.Nyasm.NyasmTool(toolInfo.ExecutableName);
            var supportIcBody =  nyasmTool.GetSupportIcBody();

            Quaneno.Core.IcSupportSituation situation;
            // An IC body missing from the support map passes; only an explicit NonSupport entry
            // fails.
            if (supportIcBody.TryGetValue(icBody, out situation) && situation.SupportType == Quaneno.Core.IcSupportType.NonSupport)
            {
                string message = string.Format(MessageDictionary.GetMessage(39), requiredToolName);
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
        /// Produces one error per message, in input order, each tied to the project file.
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
        /// A null message yields an error with an empty file name. Otherwise the error carries the
        /// given file name and the message text.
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
