/*
 * Builds multi-file assembly projects by generating a makefile, running make.exe and collecting
 * assembler diagnostics from make's output. CheckBuildFiles reads the asm file list and each
 * file's dependencies from numbered build job properties into _asmFileList and
 * _asmFileDependencyDictionary; Clean loads them itself, and CreateMakefile expects them loaded.
 * CreateMakefile also learns the make.exe folder from the generator's MakefileInfo, and
 * ExecuteMake parses each output line, storing assembler errors and warnings in _errorMessageList
 * and turning other lines into progress messages. ShowErrorMessageToPad later reports the stored
 * diagnostics, capped by MaxErrorCount.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using Quaneno.Tools;
using Quaneno.Tools.Nyasm;
using System.IO;
using System.Globalization;

namespace Miviria.ValneBex.BuildWorker.DaldeLin
{
    /// <summary>
    /// Project建置流程器
    /// </summary>
    internal class QuanenoLinkerBuildFlow : AbstractBuildFlow
    {


        #region Fields

        /// <summary>
        /// 錯誤訊息集合
        /// </summary>
        private readonly List<NyasmConsoleError> _errorMessageList = new List<NyasmConsoleError>();

        /// <summary>
        /// ASM檔名
        /// </summary>
        private readonly List<string> _asmFileList = new List<string>();

        /// <summary>
        /// 建置檔案跟目錄路徑
        /// </summary>
        private string _makePath;

        /// <summary>
        /// ASM檔案的依賴檔案字典
        /// </summary>
        private readonly Dictionary<string, List<string>> _asmFileDependencyDictionary = new Dictionary<string, List<string>>();

        /// <summary>
        /// 最大錯誤數量
        /// </summary>
        private const int MaxErrorCount = 100;

        /// <summary>
        /// 副檔名名稱列表
        /// </summary>
        private readonly string[] _extensionNameList = new[]
                                                            {
                                                                ".bin", ".dbg", ".fpga", ".hex", ".htm", ".ind", ".lst",
                                                                ".mdg", ".rom", ".elf", ".map"
                                                            };

        #endregion

        #region Constructors and destructor

        /// <summary>
        /// 初始化 QuanenoLinkerBuildFlow 類別的新執行個體。
        /// </summary>
        /// <param name="buildJob"></param>
        /// <param name="messageLogger"></param>
        public QuanenoLinkerBuildFlow(BuildJob buildJob, ILogger messageLogger)
            : base(buildJob, messageLogger)
        {
        }

        #endregion


        #region Implements AbstractBuildFlow

        /// <summary>
        /// Clean 所有相關編譯的檔案
        /// </summary>
        /// <returns></returns>
        public override bool Clean()
        {
            // Outputs named {ProjectName}{extension} in ProjectPath are deleted first, missing
            // ones being skipped; then the asm list is loaded so each file's object can be
            // removed.
            if (!GetProjectInfo())
            {
                return false;
            }
            foreach (var extension in _extensionNameList)
            {
                File.Delete(ProjectPath + @"\" + ProjectName + extension);
            }
            if (!CheckBuildFiles())
            {
                return false;
            }
            foreach (var asmFile in _asmFileList)
            {
                // a.asm maps to a.o; a name without a lower-case ".asm" stays the same, and the
                // check skips it so a source file is never deleted.
                var objFile = asmFile.Replace(".asm", ".o");
                if (objFile != asmFile)
                {
                    File.Delete(objFile);
                }
            }
            return true;
            
        }

        /// <summary>
        /// 必要的檢查
        /// </summary>
        /// <returns></returns> 
        protected override bool CheckBuildFiles()
        {
            string temp;

            // Properties follow a numbered scheme: AsmFileCount, then for each i AsmFile{i} and
            // AsmFile{i}DependencyCount, then AsmFile{i}Dependency{j}; e.g. one file with one
            // dependency needs AsmFile0, AsmFile0DependencyCount = 1 and AsmFile0Dependency0.
            if (!CurrentBuildJob.Properties.TryGetValue("AsmFileCount", out temp))
            {
                ShowFindAsmFilesAndDependencyFailMsg();
                return false;
            }

            // Cleared first so repeated calls, as from Clean, start from empty lists instead of
            // adding duplicates.
            _asmFileList.Clear();
            _asmFileDependencyDictionary.Clear();
            var fileListCount = Convert.ToInt32(temp);
            for (int i = 0; i < fileListCount; i++)
            {
                var nextIndex = string.Format("AsmFile{0}", i);
                if (!CurrentBuildJob.Properties.TryGetValue(nextIndex, out temp))
                {
                    ShowFindAsmFilesAndDependencyFailMsg();
                    return false;
                }
                _asmFileList.Add(temp);
                nextIndex = string.Format("{0}DependencyCount", nextIndex);  // AsmFile{0}DependencyCount
                if (!CurrentBuildJob.Properties.TryGetValue(nextIndex, out temp))
                {
                    ShowFindAsmFilesAndDependencyFailMsg();
                    return false;
                }
                var dependenyCount = Convert.ToInt32(temp);
                var dependencyList = new List<string>();
                for (var j = 0; j < dependenyCount; j++)
                {
                    nextIndex = string.Format("AsmFile{0}Dependency{1}", i, j);
                    if (!CurrentBuildJob.Properties.TryGetValue(nextIndex, out temp))
                    {
                        ShowFindAsmFilesAndDependencyFailMsg();
                        return false;
                    }
                    dependencyList.Add(temp);
                }
                // Keyed by the asm path, so each AsmFile{i} value must be distinct or Add throws.
                _asmFileDependencyDictionary.Add(_asmFileList[i], dependencyList);
            }

            return true;
        }

        /// <summary>
        /// 編譯程序
        /// </summary>
        /// <returns></returns> 
        protected override bool BuildProcess()
        {          
            // The makefile needs the lists filled by CheckBuildFiles and yields the make folder
            // that ExecuteMake uses.
            if (!CreateMakefile())
            {
                return false;
            }
            // ExecuteMake fails only when make cannot be started or waited on; assembler errors
            // are collected rather than failing here.
            if (!ExecuteMake())
            {
                EventSource.RaiseEvent(new BuildErrorEventArgs(string.Empty, string.Empty, string.Empty, -1, -1, -1, -1, "Build failed!", string.Empty, string.Empty));
                return false;
            }
            // Set whenever make ran, e.g. C:\P\Demo.bin for project Demo in C:\P.
            BinPath = string.Format(@"{0}\{1}.bin", ProjectPath, ProjectName);
            return true;
        }

        /// <summary>
        /// 將錯誤訊息顯示在Pad上
        /// </summary>
        /// <returns></returns> 
        protected override bool ShowErrorMessageToPad()
        {
            // Reports the diagnostics from the last ExecuteMake; each location is shown, names
            // lacking ":\" are joined to ProjectPath and the code is written in decimal.
            if (_errorMessageList.Count == 0)
            {
                return true;
            }
            var count = 0;
            foreach (var nyasmConsoleMessage in _errorMessageList)
            {
                if (nyasmConsoleMessage.IsError)
                {
                    foreach (var location in nyasmConsoleMessage.Locations)
                    {
                        var errorAbsolutePosition = location.FileName.Contains(":\\") ? location.FileName : string.Format(@"{0}\{1}", ProjectPath, location.FileName);
                        ShowErrorMessage(errorAbsolutePosition, location.Line.ToString(CultureInfo.CurrentCulture), nyasmConsoleMessage.MsgCode.ToString(CultureInfo.CurrentCulture), nyasmConsoleMessage.MsgText);
                    }
                }
                else
                {
                    foreach (var location in nyasmConsoleMessage.Locations)
                    {
                        var errorAbsolutePosition = location.FileName.Contains(":\\") ? location.FileName : string.Format(@"{0}\{1}", ProjectPath, location.FileName);
                        ShowWarningMessage(errorAbsolutePosition, location.Line.ToString(CultureInfo.CurrentCulture), nyasmConsoleMessage.MsgCode.ToString(CultureInfo.CurrentCulture), nyasmConsoleMessage.MsgText);
                    }
                }
                // The count is per message, not per location, and the test comes after a message
                // is shown, so at most 101 messages are reported: the 101st raises count to 101,
                // which is over MaxErrorCount.
                count++;
                if (count > MaxErrorCount)
                {
                    break;
                }
            }
            return true;
        }

        /// <summary>
        /// 自定義的錯誤訊息解析
        /// </summary>
        /// <param name="errorMsg">錯誤訊息</param>
        /// <returns></returns> 
        protected override bool ErrorMessageParser(string errorMsg)
        {
            // Returns true with no work; diagnostics are parsed from make's output in ExecuteMake.
            return true;
        }
        #endregion

        #region Helper methods

        /// <summary>
        /// 創建Makefile檔案
        /// </summary>
        private bool CreateMakefile()
        {
            // Body name, config block path, client name and at least one asm file are required;
            // each missing one shows its own error with line -1.
            if (string.IsNullOrEmpty(BodyName))
            {
                ShowErrorMessage(string.Empty, "-1", string.Empty, "Create makefile fail!(Get body name failed.)");
                return false;
            }

            if (string.IsNullOrEmpty(ConfigPath))
            {
                ShowErrorMessage(string.Empty, "-1", string.Empty, "Create makefile fail!(Get cb file failed.)");
                return false;
            }

            if (string.IsNullOrEmpty(ClientName))
            {
                ShowErrorMessage(string.Empty, "-1", string.Empty, "Create makefile fail!(Get client name failed.)");
                return false;
            }
            if (_asmFileList.Count == 0)
            {
                ShowErrorMessage(string.Empty, "-1", string.Empty, "Create makefile fail!(No asm files.)");
                return false;
            }
            var makefileGenerator = new MakefileGeneratorNyAsm();
            var attributes = makefileGenerator.MakefileInfo;
            attributes.Add("BodyName", BodyName);
            attributes.Add("ConfigBlock", ConfigPath);
            attributes.Add("ClientName", ClientName);
            attributes.Add("ProjectName", ProjectName);
            attributes.Add("OutputDir", ProjectPath);
            attributes.Add("AsmFileList", _asmFileList);
            attributes.Add("DependencyDic", _asmFileDependencyDictionary);
            attributes.Add("ProjectDirectory", ProjectPath);
            object makePath;
            // MakePath is not added here, so it has to come from the generator's MakefileInfo; a
            // missing or empty value fails without a message.
            if (!attributes.TryGetValue("MakePath", out makePath))
            {
                return false;
            }
            _makePath = makePath as string;
            if (string.IsNullOrEmpty(_makePath))
            {
                return false;
            }
            var isSucceed = makefileGenerator.Generate();
            if (!isSucceed)
            {
                ShowErrorMessage(string.Empty, "-1", string.Empty, "Create makefile fail!");
            }
            return isSucceed;
        }

        /// <summary>
        /// 執行Make
        /// </summary>
        /// <returns></returns>
        private bool ExecuteMake()
        {
            var startInfo = new ProcessStartInfo();
            var makeRunner = new Process();
            // For ProjectPath C:\P this gives -C "C:\P" -f "C:\P\makefile" all, so make runs in
            // the project folder on the generated makefile.
            var arg = string.Format("-C \"{0}\" -f \"{1}\" all", ProjectPath, ProjectPath + @"\makefile");
            startInfo.CreateNoWindow = true;
            // Only standard output is redirected and read; UseShellExecute must be false for
            // redirection to work.
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardInput = true;
            startInfo.UseShellExecute = false;
            startInfo.Arguments = arg;
            // make.exe is taken from the folder CreateMakefile read, so CreateMakefile must
            // succeed first.
            startInfo.FileName = _makePath + @"\make.exe";
            makeRunner.StartInfo = startInfo;
            makeRunner.EnableRaisingEvents = true;
            // Cleared so only diagnostics from this run are shown by ShowErrorMessageToPad.
            _errorMessageList.Clear();
            makeRunner.OutputDataReceived += (sender, e) =>
            {
                // A null line marks the end of the output stream.
                if (e.Data == null)
                {
                    return;
                }
                var parser = new NyasmConsoleParser();
                try
                {
                    IConsoleMessage message;
                    // A parsed NyasmConsoleError is stored and its text shown at once, while other
                    // parsed messages are dropped; lines that fail to parse, or throw while
                    // parsing, go to ShowBuildMessage.
                    if (parser.TryParse(e.Data, out message))
                    {
                        var errorMessage = message as NyasmConsoleError;
                        if (errorMessage != null)
                        {
                            _errorMessageList.Add(errorMessage);
                            EventSource.RaiseEvent(new BuildMessageEventArgs(errorMessage.MsgText, string.Empty, string.Empty, MessageImportance.Normal));
                        }
                        return;
                    }
                }
                catch
                {
                    // ignored
                }
                ShowBuildMessage(e.Data);
            };
            try
            {
                makeRunner.Start();
                // Asynchronous reading can only begin after Start; WaitForExit blocks with no
                // timeout until make ends.
                makeRunner.BeginOutputReadLine();
                makeRunner.WaitForExit();
                makeRunner.CancelOutputRead();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 顯示執行make時返回的訊息
        /// </summary>
        /// <param name="message">訊息</param>
        private void ShowBuildMessage(string message)
        {
            // Lines from make itself are skipped; an assembler command line becomes "Assembling x
            // ...", a line naming selsano becomes "Linking...", and anything else shows nothing.
            if (message.StartsWith("make:"))
            {
                return;
            }
            if (message.Contains("nyas"))
            {
                // E.g. "nyas -o a.o a.asm" gives "Assembling a.asm ..." from the first token
                // containing ".asm"; with no such token nothing is shown and the method returns.
                var tokens = message.Split(new[] { ' ' });
                if (tokens.Length < 2)
                {
                    return;
                }
                var anAsmFile = string.Empty;
                foreach (var token in tokens)
                {
                    if (token.Contains(".asm"))
                    {
                        anAsmFile = token;
                        break;
                    }
                }
                if (string.IsNullOrEmpty(anAsmFile))
                {
                    return;
                }
                var showMessage = string.Format("Assembling {0} ...", anAsmFile);
                EventSource.RaiseEvent(new BuildMessageEventArgs(showMessage, string.Empty, string.Empty, MessageImportance.Normal));
            }

            // Checked separately, so a line holding both words that names an .asm file raises both
            // messages.
            if (message.Contains("selsano"))
            {
                EventSource.RaiseEvent(new BuildMessageEventArgs("Linking...", string.Empty, string.Empty, MessageImportance.Normal));
            }
        }

        /// <summary>
        /// 取asm檔案及其依賴的檔案失敗
        /// </summary>
        private void ShowFindAsmFilesAndDependencyFailMsg()
        {
            ShowErrorMessage(null, null, null, "Find assmebly files failed.");
        }

        #endregion
    }
}
