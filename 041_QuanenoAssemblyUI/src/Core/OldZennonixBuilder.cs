/*
 * Builds by running an older external assembler executable as a child process on a background
 * thread. TryRunBuild composes its command line from the project's saved arguments plus any
 * options that are missing, starts the process, and passes each output line to NyasmConsoleParser.
 * The parser's callbacks update the first file's counters and progress and print to the message
 * writer. All per-file state is charged to index 0, however many sources there are.
 * _zennonixProcess is shared with Cancel under a lock, and the predefine temp file lives from
 * argument building until the process exits. The static Invoke instead runs the executable without
 * arguments and waits for it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Quaneno.Assembly.UI.Model;
using Quaneno.Assembly.UI.ViewModel;
using Quaneno.Core;
using Quaneno.Core.Getopt;
using Quaneno.Assembly.Asm;
using Quaneno.Util;
using Quaneno.Tools;
using Quaneno.Bin.Html;
using Quaneno.Tools.Nyasm;
using Quaneno.Windows;

namespace Quaneno.Assembly.UI.Core {
    /// <summary>
    /// 旧NyasmFEを使ったビルドをする
    /// </summary>
    class OldZennonixBuilder : IBuilder {
        private readonly IMessageWriter _mw;
        private readonly Project _project;

        /// <summary>
        /// Set just before the child starts and cleared under a lock after it exits; Cancel and
        /// CancelBuild kill the process while it is set.
        /// </summary>
        private Process _zennonixProcess;
        /// <summary>
        /// Ticks taken before the child starts; FileEnd turns this into the time span for the whole
        /// run.
        /// </summary>
        private long _startTime;

        private MaskRomId _icbody;
        /// <summary>
        /// Temp file of binary predefines, created by BuildZennonixArg and disposed once the child
        /// has exited.
        /// </summary>
        private TempFile fwPredefineFile;

        public OldZennonixBuilder(IMessageWriter mw, Project project) {
            _project = project;
            _mw = mw;
        }
        /// <summary>
        /// Starts the external zennonix.exe with no arguments and waits for it to close, then tries
        /// to make the HTML check listing from the first source's .bin, or from OutputFilename when
        /// a file name is forced.
        /// </summary>
        public static void Invoke(ProjectModel data) {
            Process p = GetZennonixProcess("");
            // Output is not redirected here, so nothing has to drain a pipe while WaitForExit
            // blocks.
            p.StartInfo.RedirectStandardOutput = false;
            p.Start();
            p.WaitForExit();

            try {
                // フォルダ監視などで他のアプリケーションがファイルにアクセス中だと書き込みに失敗する場合がある
                string inFilePath = Path.ChangeExtension(data.SourceList[0], "bin");
                if (data.ForceFileName) {
                    inFilePath = Path.Combine(Path.GetDirectoryName(inFilePath), data.OutputFilename);
                }
                HtmlManager.GenerateHtml(inFilePath, Path.ChangeExtension(inFilePath, "htm"), null);
            } catch {
                // 何もしない
            }
        }

        /// <summary>
        /// Same start-up as the in-process builder: reset file status, run on a new thread, and
        /// store the thread so Project.Wait can join it.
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
        /// Takes the same lock that TryRunBuild holds while it closes and clears the field, so Kill
        /// and Close do not run at the same time.
        /// </summary>
        public void Cancel() {
            if (_zennonixProcess == null) {
                return;
            }
            lock (_zennonixProcess) {
                if (_zennonixProcess != null) {
                    _zennonixProcess.Kill();
                }
            }
        }

        public void Dispose() {
        }

        /// <summary>
        /// Looks for OldVersion\zennonix.exe under the application folder first, then under the
        /// Compil tool's install folder, and throws FileNotFoundException if neither has it. Output
        /// is redirected so it can be read line by line.
        /// </summary>
        private static Process GetZennonixProcess(string arg) {
            string exeName = "zennonix.exe";
            string exePath = "OldVersion\\" + exeName;
            exePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exePath);
            if (!File.Exists(exePath)) {
                exePath = Path.Combine(ToolInfoManager.GetInfo(ToolId.Compil).InstallDir, "OldVersion", exeName);
                if (!File.Exists(exePath)) {
                    throw new FileNotFoundException("not found bcb version", exeName);
                }
            }
            Process p = new Process();
            p.StartInfo.FileName = exePath;
            p.StartInfo.Arguments = arg;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            p.StartInfo.WorkingDirectory = Environment.CurrentDirectory;
            p.StartInfo.CreateNoWindow = true;

            return p;
        }

        /// <summary>
        /// Starts from the original command line and appends only the options it lacks, testing by
        /// plain substring. Any "/o" in the saved text suppresses the output option. Any "/p", or
        /// an unknown body, suppresses the chip option. " /bin=" or Bypass suppresses the RIFF
        /// binary option. Example: a saved "/p=X" with source a.asm gives /p=X /o="a.asm", plus
        /// whatever the later checks add.
        /// </summary>
        private string BuildZennonixArg(string source) {
            StringBuilder arg = new StringBuilder();
            string argStr = _project.Data.OrigCommandArg;
            if (string.IsNullOrEmpty(argStr)) {
                argStr = "";
            }
            arg.Append(argStr);
            if (! (argStr.Contains("/o"))) {
                arg.AppendFormat(" /o=\"{0}\"", source);
            }
            MaskRomId icbody = _icbody;
            if (!(argStr.Contains("/p")) && icbody != MaskRomId.UNKNOWN) {
                arg.AppendFormat(" /p={0}", icbody);
            }
            if (_project.Data.FpgaFile) {
                arg.Append(" /fpga");
            }
            if (!(argStr.Contains(" /bin=")) && !_project.Data.Bypass) {
                arg.Append(" /bin=riff");
            }
            // Predefines are read from the config-block file only when that option is on and a
            // file is named; a null result adds nothing to the command line.
            if (_project.Data.CbPredefine && _project.Data.CbFileName != null) {
                var predefineResult = FirmwarePredefine.FromCbFile(_project.Data.CbFileName);

                // 見つかったら一時ファイルに書き込んでパスをコマンドラインに入れる
                if (predefineResult != null) {
                    //nyasm独自定義値追加
                    var ver = GlobalAssemblyInfo.ToProductVersion();
                    // The version value is major * 1000 + minor, so major 3 and minor 5 give 3005.
                    predefineResult.Add(new KeyValuePair<string, int>("__zennonix_ver__", ver.MajorNumber * 1000 + ver.MinorNumber));

                    fwPredefineFile = new TempFile("zennonix-arg-", ".txt", null);
                    WriteDefineFile(fwPredefineFile.FileName, predefineResult);

                    arg.AppendFormat(" /def-file=\"{0}\"", fwPredefineFile.FileName);
                }
            }

            // Each .cb or .t9x entry in the source list becomes its own /f= option. If the saved
            // line already has a /f= with that extension, no entries of that kind are added.
            Regex cbRegex = new Regex("\\/f=.+\\.cb", RegexOptions.IgnoreCase);
            Regex t9xRegex = new Regex("\\/f=.+\\.t9x", RegexOptions.IgnoreCase);
            foreach (string file in _project.GetSourceList()) {
                if (file.EndsWith(".cb", StringComparison.InvariantCultureIgnoreCase) && !cbRegex.IsMatch(argStr)) {
                    arg.AppendFormat(" /f=\"{0}\"", file);
                }
                if (file.EndsWith(".t9x", StringComparison.InvariantCultureIgnoreCase) && !t9xRegex.IsMatch(argStr)) {
                    arg.AppendFormat(" /f=\"{0}\"", file);
                }
            }

            return arg.ToString();
        }

        /// <summary>
        /// Writes one record per pair: the key's char count as a 4-byte little-endian int, the
        /// key's chars encoded as UTF-8, then the value as a 4-byte int. The length prefix counts
        /// chars, not bytes.
        /// </summary>
        private void WriteDefineFile(String fileName, List<KeyValuePair<string, int>> table) {
            using (BinaryWriter writer = new BinaryWriter(new FileStream(fileName, FileMode.Create, FileAccess.Write), Encoding.UTF8)) {
                foreach (KeyValuePair<string, int> val in table) {
                    writer.Write(val.Key.Length);
                    writer.Write(val.Key.ToCharArray());
                    writer.Write(val.Value);
                }
            }
        } 

        /// <summary>
        /// Called from the thread-abort handler: kills the child if one is running, marks the first
        /// file aborted and clears the executing flag.
        /// </summary>
        private void CancelBuild() {
            if (_zennonixProcess == null) {
                return;
            }
            _zennonixProcess.Kill();
            _project.SetAbortFile(0);
            _project.SetExecuting(false);
        }

        /// <summary>
        /// Runs after every completed child run, including runs with errors, so the first file ends
        /// at 100% with the time of the whole run.
        /// </summary>
        private void FileEnd() {
            InputFile file = _project.GetInputFileViewModel(0);
            if (file == null) {
                return;
            }
            file.AsmTimeSpan = TimeSpan.FromTicks(DateTime.Now.Ticks - _startTime);
            _startTime = DateTime.Now.Ticks;
            file.Status = InputFileStatus.Ok;
            file.AsmPercentage = 1.0;
        }

        private void MoveArgFile() {
            // Moves Zennonix.arg from the application folder into OldVersion next to the exe.
            // File.Move throws if the target already exists.
            string tmpPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Zennonix.arg");
            string dstPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OldVersion", "Zennonix.arg");
            if (File.Exists(tmpPath)) { File.Move(tmpPath, dstPath); }
        }

        /// <summary>
        /// Parser callback with an integer percent. A value of 0 is ignored, and a finished file is
        /// not moved back.
        /// </summary>
        private void ProgressChanged(int progress) {
            if (progress == 0) {
                return;
            }
            var file = _project.GetInputFileViewModel(0);
            if (file == null) {
                return;
            }
            if (file.AsmPercentage < 1.0) {
                file.Status = InputFileStatus.Assembing;
                file.AsmPercentage = progress / 100.0;
            }

            // The overall percent is the sum of each file's percent divided by the file count,
            // with no 90% scaling. With two sources and the first at 60, that is 60 / 2 + 0 = 30.
            int count = _project.Data.SourceList.Count;
            int checksum = 0;
            for (int i = 0; i < count; ++i) {
                checksum += (int)(_project.GetInputFileViewModel(i).AsmPercentage * 100) / count;
            }
            var msg = new NyasmConsoleProgress(checksum);
            _mw.WriteLine(msg.GetConsoleText());
        }

        /// <summary>
        /// Handles outcomes like the in-process builder, and also clears the executing flag on
        /// cancel and on error.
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
                _project.SetExecuting(false);
            }
            catch (Exception e) {
                _project.AllFileError();
                string msg = e.Message;
                if (msg.Length > 70) {
                    msg = msg.Substring(0, 70);
                }
                _project.SetStatus("Build fail");
                _project.SetExecuting(false);
            }
        }

	    /// <summary>
	    /// Resolves a relative path against the current directory. It is used only for the access
	    /// check; the error location keeps the path as given.
	    /// </summary>
	    private string FindFile(string path) {
	        if(Path.IsPathRooted(path)) {
		        return path;
	        }
	        return Path.Combine(Environment.CurrentDirectory, path);
	    }

        private void TryRunBuild() {
            // A protected first source for a non-administrator is reported as one error on file 0
            // through WarningOrError, and the run stops before any child starts.
            if (SystemInfo.IsUserAdministrator == false) {
                if (SystemInfo.AreAccessRulesProtected(FindFile(_project.Data.SourceList[0]))) {
                    var errorMsg = new NyasmConsoleError(
                        true,
                        10006,
                        "access system folder",
                        new[] { new NyasmLocation(_project.Data.SourceList[0], 1, 1) } );
                    WarningOrError(errorMsg);
                    _project.GetInputFileViewModel(0).Status = InputFileStatus.Ok;
                    return;
                }
            }
            _project.SetExecuting(true);

            // Arguments are built before the child exists and may create the predefine temp file.
            // GetZennonixProcess throws if no executable is found, and RunBuild reports that as a
            // failed build.
            Process p = GetZennonixProcess(BuildZennonixArg(_project.Data.SourceList[0]));

            _startTime = DateTime.Now.Ticks;

            //Zennonix.argファイル移動
            MoveArgFile();

            // Expected binary path: the output file name with a .bin extension, placed next to the
            // first source when it is relative. Example: out.hex with source C:\w\a.asm gives
            // C:\w\out.bin.
            string binFilePath = Path.ChangeExtension(_project.Data.OutputFilename, ".bin");
            if (!Path.IsPathRooted(binFilePath)) {
                binFilePath = Path.Combine(Path.GetDirectoryName(_project.Data.SourceList[0]), binFilePath);
            }

            // Success starts true, and only error lines from the parser set it to false.
            var result = new ZennonixResult() {
                BinFilePath = binFilePath,
            };

            // Every parsed message is counted and printed; errors also mark the result failed and
            // keep their text.
            var consoleParser = new NyasmConsoleParser(
                errorMsg => {
                    this.WarningOrError(errorMsg);
                    if (errorMsg.Severity == MessageSeverity.Error) {
                        result.Success = false;
                        result.Messages.Add(errorMsg.MsgText);
                    }
                },
                this.ProgressChanged
            );

            p.OutputDataReceived += (sender, args) => {
                // A null line marks the end of the output stream.
                if (args.Data == null) {
                    return;
                }
                consoleParser.Parse(args.Data);
            };

            _zennonixProcess = p;
            p.Start();
            p.BeginOutputReadLine();
            // Waits until the process exits; the call without a timeout also waits for the
            // redirected output to finish so no parsed lines are lost.
            p.WaitForExit();
            // Closes and clears the field under the same lock that Cancel takes before killing.
            lock (_zennonixProcess) {
                p.Close();
                _zennonixProcess = null;
            }

            // The predefine file is needed only while the child runs.
            if (fwPredefineFile != null) {
                fwPredefineFile.Dispose();
                fwPredefineFile = null;
            }
            // A failed run does not throw here, so RunBuild still ends with an empty status; the
            // failure shows only in the error counts and printed messages.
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
            FileEnd();
        }

        /// <summary>
        /// Counts errors and warnings against file 0 and prints every message, whatever its
        /// severity.
        /// </summary>
        private void WarningOrError(NyasmConsoleError msg) {
            var file = _project.GetInputFileViewModel(0);
            if (file == null) {
                return;
            }
            if (msg.Severity == MessageSeverity.Error) {
                file.ErrorCount += 1;
            }
            if (msg.Severity == MessageSeverity.Warning) {
                file.WarningCount += 1;
            }
            this._mw.WriteLine(msg.GetConsoleText());
            return;
        }

        private class ZennonixResult : IResult {
            public ZennonixResult() {
                Success = true;
                this.Messages = new List<string>();
            }

            public string BinFilePath { get; set; }
            public IList<string> Messages { get; private set; } 
            public bool Success { get; set; }
        }
    }
}
