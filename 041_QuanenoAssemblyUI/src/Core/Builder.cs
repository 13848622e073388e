/*
 * Runs the built-in assembler on a background thread over every file in the project's source list,
 * and turns its events into per-file view-model state and console text. Build starts the thread.
 * RunBuild wraps TryRunBuild, which fills a BuildConfig from the project data, attaches four
 * handlers and calls AssemblyManager.Build synchronously. The handlers share _nowAssemblingFileIdx
 * and _startTime: progress, warning and error events go to the file at that index, and each
 * end-of-file event records that file's time and moves the index on. A failed result becomes a
 * thrown exception, and RunBuild turns it into a failed status.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using Quaneno.Assembly.UI.ViewModel;
using Quaneno.Core;
using Quaneno.Core.Getopt;
using Quaneno.Bin.Html;
using Quaneno.Tools.Nyasm;
using Quaneno.Assembly.Asm.Configs;
using Quaneno.Assembly.Asm.Util;
using Quaneno.Assembly.Asm;
using Quaneno.Assembly.Manager;
using Quaneno.Windows;
using Miviria.Asm.Common;
using System.Windows;

namespace Quaneno.Assembly.UI.Core {
    /// <summary>
    /// 組み込みのアセンブラを利用して、ビルドを行います（ZENNONIX2用）
    /// </summary>
    class Builder : IBuilder {
        private readonly IMessageWriter _mw;
        private readonly Project _project;
        private readonly bool _linkerMode;

        /// <summary>
        /// Index into the source list of the file that progress, warning and error events are
        /// charged to. It is set to 0 before each run and only ConfigOnAssembleFileEnd advances it,
        /// so events must arrive in source-list order.
        /// </summary>
        private int _nowAssemblingFileIdx;
        /// <summary>
        /// Ticks at which the current file started; each end-of-file event measures from here and
        /// then restarts the clock.
        /// </summary>
        private long _startTime;

        private MaskRomId _icbody;

        public Builder(IMessageWriter mw, Project project, bool linkerMode) {
            _project = project;
            _linkerMode = linkerMode;
            _mw = mw;
        }

        /// <summary>
        /// File status is reset through the project before the thread starts, and the thread is
        /// stored in the project data so Project.Wait can join it.
        /// </summary>
        public void Build(MaskRomId body) {
            _icbody = body;
            _project.InitFileStatus();
            //裏で非同期でビルドを実行する
            Thread thread = new Thread(RunBuild);
            thread.Start();
            _project.Data.BuildThread = thread;
        }
        /// <summary>
        /// Called only from the thread-abort handler; marks the file that was being assembled at
        /// that moment as aborted.
        /// </summary>
        private void CancelBuild() {
            _project.SetAbortFile(_nowAssemblingFileIdx);
        }

        /// <summary>
        /// Records the time since the previous file ended, or since the run began, marks the file
        /// done at 100% and moves the index to the next file. If no view model exists at the index,
        /// the event is ignored and the index stays put.
        /// </summary>
        private void ConfigOnAssembleFileEnd(object sender, AsmProgressArg asmProgressArg) {
            InputFile file = _project.GetInputFileViewModel(_nowAssemblingFileIdx);
            if (file == null) {
                return;
            }
            file.AsmTimeSpan = TimeSpan.FromTicks(DateTime.Now.Ticks - _startTime);
            _startTime = DateTime.Now.Ticks;
            file.Status = InputFileStatus.Ok;
            file.AsmPercentage = 1.0;
            _nowAssemblingFileIdx++;
        }

        /// <summary>
        /// Linker messages carry a file name rather than an index, so the name is looked up in the
        /// source list by exact string match; when nothing matches, the message is charged to the
        /// first file.
        /// </summary>
        private void ConfigOnLinkerMessage(object sender, LinkerMessageArgs messageArgs) {
            string target = messageArgs.FileName;
            int idx = 0;
            for (int i = 0; i < _project.Data.SourceList.Count; ++i) {
                if (_project.Data.SourceList[i] == target) {
                    idx = i;
                    break;
                }
            }
            var file = _project.GetInputFileViewModel(idx);
            if (file == null) {
                return;
            }
            // One error is counted per event, however many messages it carries; every message is
            // still printed, with a location when it has one.
            file.ErrorCount += 1;
            foreach (var message in messageArgs.Message) {
                var locations = new List<NyasmLocation>();
                if (message.Location != null) {
                    locations.Add(new NyasmLocation(message.Location.File, message.Location.StartLine, message.Location.StartCol));
                }
                var error = new NyasmConsoleError(true, (int)message.Id, message.ToString(), locations);
                _mw.WriteLine(error.GetConsoleText());
            }
        }

        /// <summary>
        /// Values whose magnitude is below 0.01 are dropped. A file already at 1.0 is left alone,
        /// so a late event cannot pull a finished file back.
        /// </summary>
        private void ConfigOnProgressChange(object sender, AsmProgressArg asmProgressArg) {
            const double limit = 0.01;
            if (Math.Abs(asmProgressArg.Percentage) < limit) {
                return;
            }
            InputFile file = _project.GetInputFileViewModel(_nowAssemblingFileIdx);
            if (file == null) {
                return;
            }
            if (file.AsmPercentage < 1.0) {
                file.Status = InputFileStatus.Assembing;
                file.AsmPercentage = asmProgressArg.Percentage;
            }

            // Each file adds its own percent divided by the file count, using integer division,
            // and the sum is then scaled to 90. Example: three files at 1.0, 0.5 and 0 give 33 +
            // 16 + 0 = 49, then 49 * 90 / 100 = 44; with all three finished the sum is 99 and the
            // console shows 89.
            int progress = 0;
            int count = this._project.Data.SourceList.Count;
            for (int i = 0; i < count; i++) {
                progress += (int)(_project.GetInputFileViewModel(i).AsmPercentage * 100) / count;
            }
            progress = progress * 90 / 100;
            var msg = new NyasmConsoleProgress(progress);
            _mw.WriteLine(msg.GetConsoleText());
        }

        /// <summary>
        /// Charges the message to the file at the current index: errors and warnings raise their
        /// own counters, and other severities are only printed.
        /// </summary>
        private void ConfigOnWarningOrError(object sender, AsmMessageArg asmMessageArg) {
            var file = _project.GetInputFileViewModel(this._nowAssemblingFileIdx);
            if (file == null) {
                return;
            }
            if (asmMessageArg.Severity == AsmMsgSeverity.Error) {
                file.ErrorCount += 1;
            }
            if (asmMessageArg.Severity == AsmMsgSeverity.Warning) {
                file.WarningCount += 1;
            }
            var error = AsmMessageUtil.ToConsoleError(asmMessageArg);
            _mw.WriteLine(error.GetConsoleText());
            return;
        }

        /// <summary>
        /// Entry point of the build thread. A thread abort is treated as a cancel. Any other
        /// exception, including the one TryRunBuild throws for a failed result, marks all files as
        /// errors and sets the failure status.
        /// </summary>
        private void RunBuild() {
            _project.SetStatus("Executing");
            try {
                TryRunBuild();
                _project.SetStatus("");
            }
            catch (ThreadAbortException) {
                CancelBuild();
                _project.SetStatus("Cancel");
            }
            catch (Exception e) {
                _project.AllFileError();
                string msg = e.Message;
                if (msg.Length > 70) {
                    msg = msg.Substring(0, 70);
                }
                _project.SetStatus("Build fail");
            }
        }

        private void TryRunBuild() {
            if (!SystemInfo.IsUserAdministrator) {
                if (SystemInfo.AreAccessRulesProtected(_project.Data.SourceList[0])) {
                    var errorMsg = new NyasmConsoleError(
                        true,
                        10006,
                        "access system folder",
                        new[] { new NyasmLocation(_project.Data.SourceList[0], 1, 1) });
                    var viewModel = _project.GetInputFileViewModel(0);
                    ++viewModel.ErrorCount;
                    viewModel.Status = InputFileStatus.Ok;
                    this._mw.WriteLine(errorMsg.GetConsoleText());
                    return;
                }
            }
            _project.SetExecuting(true);
            // The .err file is deleted first, so that after the run one exists only if this build
            // failed.
            string errfile = Path.Combine(_project.Data.OutputDir, _project.Data.OutputFilename + ".err");
            if (File.Exists(errfile)) { File.Delete(errfile); }
            IList<string> sourceList = _project.GetSourceList();
            var config = new BuildConfig() {
                IcBody = _icbody,
                OutputDir = _project.Data.OutputDir,
                DebugInfo = _project.Data.DebugInfo,
                DebugInfoFormat = _project.Data.DebugInfoFormat,
                OutputFileType = 0,
                NoCfgBlk = _project.Data.NoCfgBlk,
                UnlockRsvMem = _project.Data.UnlockRsvMem,
                NoLinker = (_linkerMode != true),
                CbFileName = _project.Data.CbFileName,
                CbPredefine = _project.Data.CbPredefine,
                ProgramChecksum = _project.Data.ProgramChecksum,
                CodeChecksum = _project.Data.CodeChecksum,
                PackageTestMode = _project.Data.PackageTestMode,
                IxbeZo_OptimizeMPG = _project.Data.IxbeZo_OptimizeMPG,

                NYASM_Company = "Sample Chipworks Inc.",
                NYASM_Name = "ZENNONIX",
                NYASM_Version = GlobalAssemblyInfo.ToProductVersion(),
                ErrorMessageService = new ErrorMessageService(_project.Data.GuiLanguage)
            };
            config.IncludePath.AddRange(_project.Data.IncDir);
            config.DisableWarning.AddRange(_project.Data.DisableWarning);
            config.LicenseFile.AddRange(_project.Data.LicenseFile);
            foreach (var defineToken in _project.Data.ExternDefinition) {
                config.ExternDefinition.Add(defineToken.Key, defineToken.Value);
            }
            if (!string.IsNullOrEmpty(_project.Data.OutputFilename)) {
                config.FinalOutputName = _project.Data.OutputFilename;
            }
            if (!string.IsNullOrEmpty(_project.Data.ToolName)) {
                config.HostTool = _project.Data.ToolName;
            }

            // With no explicit config-block file, no linking, config blocks enabled and exactly
            // one source, a .cb file next to the source is used. For src\main.asm that is
            // src\main.cb, taken only if it exists.
            if (string.IsNullOrEmpty(config.CbFileName) && config.NoLinker && !config.NoCfgBlk && sourceList.Count == 1) {
                var cbFile = Path.ChangeExtension(sourceList[0], ".cb");
                if (File.Exists(cbFile)) {
                    config.CbFileName = cbFile;
                }
            }

            // The handlers must be attached before AssemblyManager.Build, because it raises them
            // on this thread while it runs.
            config.AssembleFileEnd += this.ConfigOnAssembleFileEnd;
            config.WarningOrError += this.ConfigOnWarningOrError;
            config.LinkerMessage += this.ConfigOnLinkerMessage;
            config.ProgressChange += this.ConfigOnProgressChange;

            config.OrigCommandLine = _project.Data.OrigCommandArg;

            if (!string.IsNullOrEmpty(_project.Data.LinkScriptFile)) {
                config.LinkScriptFile = _project.Data.LinkScriptFile;
            }

            // OutputFileType starts at 0 and each enabled output adds a flag. Map needs linker
            // mode; Log needs ELF, FPGA and linker mode all at once.
            if (_project.Data.BinFile) {
                config.OutputFileType |= OutputFileType.RiffBin;
            }
            if (_project.Data.ElfFile) {
                config.OutputFileType |= OutputFileType.Elf;
            }
            if (_project.Data.FpgaFile) {
                config.OutputFileType |= OutputFileType.Fpga;
            }
            if (_project.Data.MapFile && _linkerMode) {
                config.OutputFileType |= OutputFileType.Map;
            }
            if (_project.Data.ListFile) {
                config.OutputFileType |= OutputFileType.List;
            }
            if (_project.Data.ElfFile && _project.Data.FpgaFile && _linkerMode) {
                config.OutputFileType |= OutputFileType.Log;
            }

            // Reset right before the build, so the first event goes to file 0 and the first file's
            // time span starts here.
            _nowAssemblingFileIdx = 0;
            _startTime = DateTime.Now.Ticks;

            // Blocks until the build finishes; the handlers above run during this call.
            var result = AssemblyManager.Build(sourceList, _project.Data.Client, config);

            this._project.SetExecuting(false);
            _project.Data.BuildThread = null;
            // The HTML check listing is written next to the binary with an .htm extension. Any
            // error while making it is swallowed, so it cannot fail a successful build.
            if (result.Success && !String.IsNullOrEmpty(result.BinFilePath)) {
                if (_project.Data.CheckList) {
                    try {
                        HtmlManager.GenerateHtml(result.BinFilePath, Path.ChangeExtension(result.BinFilePath, "htm"), null);
                    } catch {
                        // 何もしない
                    }
                }
            }

            _project.SetExecuting(false);

            _project.Data.BuildThread = null;

            // A failed result writes every message to the .err file and throws the first one,
            // which RunBuild turns into the failed status.
            if (!result.Success) {
                File.WriteAllLines(errfile, result.Messages);
                throw new Exception(result.Messages[0]);
            }
        }
    }
}
