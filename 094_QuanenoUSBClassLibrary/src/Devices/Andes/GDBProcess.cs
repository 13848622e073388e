/*
 * Drives an Andes nds32le-elf-gdb debugger in MI2 mode through a Cygwin Bash shell whose standard
 * input, output and error are redirected. Start launches Bash with the toolchain folders on PATH,
 * hooks its output streams, creates the shared parser manager and then calls LinkGDB, which types
 * the gdb command into the shell. Every command method writes one text line to Bash's standard
 * input and then waits on ParserManager in one of two ways. Some register a dedicated parser
 * object, wait on it and remove it on an exception. Others set a text pattern, wait, and hand back
 * a snapshot of the shared _messages buffer. Output lines arrive on the stream reader threads,
 * where they are logged, buffered, parsed, and scanned for error text that triggers the
 * ConnectionLost, ResetDevice or RestartDebugger callbacks. Parsed results are merged into
 * CurrentResult, and Start must have succeeded before any command, because Bash and ParserManager
 * are null until then.
 */
using Quaneno.USBClassLibrary.Devices.Andes.GDBParser;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Quaneno.USBClassLibrary.Devices.Andes
{
    /// <summary>
    /// Holds the Bash and gdb process handles, the parser manager and the output buffer that every
    /// command shares. Each command method returns only after its ParserManager wait call comes
    /// back, so commands issued from one caller run one after another.
    /// </summary>
    class GDBProcess
    {
        /// <summary>
        /// Process name passed to Process.GetProcessesByName in LinkGDB; that API takes the name
        /// without the .exe extension.
        /// </summary>
        public const string EXE_NDS32LE_ELF_GDB = "nds32le-elf-gdb";
        public const string EXE_BASH = "Bash";

        /// <summary>
        /// Counts reconnects that TargetRemote has in flight. Each one lets one "Target
        /// disconnected." line seen before its reply go by without raising ConnectionLost, because
        /// reconnecting can make GDB print that line for the old link.
        /// </summary>
        private int _skipTargetErrorCount = 0;
        /// <summary>
        /// Raised from the output handler when gdb prints "Target disconnected.", unless a pending
        /// TargetRemote skip consumes that line.
        /// </summary>
        public System.Action ConnectionLost { get; set; }

        /// <summary>
        /// Raised from the output handler when a line contains "the program is not being run",
        /// compared in lower case.
        /// </summary>
        public System.Action ResetDevice { get; set; }

        /// <summary>
        /// Raised when a stdout line contains "internal error" or a stderr line contains "aborted",
        /// both compared in lower case.
        /// </summary>
        public System.Action RestartDebugger { get; set; }

        /// <summary>
        /// 建立 Bash 程序
        /// </summary>
        /// <returns>是否建立成功</returns>
        public static bool Create(AndesInstallLocation loc)
        {
            // Starts a standalone shell with the same environment as Start, but with no
            // redirection and no handlers. The Process object is not kept, so nothing here can
            // talk to or stop that shell afterwards. Any exception, such as a missing Bash.exe,
            // turns into false.
            try
            {
                Process Bash = new Process() { EnableRaisingEvents = true };
                Bash.StartInfo.UseShellExecute = false;
                // The Cygwin and toolchain folders go before the inherited PATH, so commands typed
                // into the shell resolve to the Andes install first. The ';' separator is the
                // Windows form.
                Bash.StartInfo.EnvironmentVariables["PATH"] = loc.CygwinPath + ";" + loc.CygwinPath + ";" + loc.ToolChainPath + ";" + Bash.StartInfo.EnvironmentVariables["PATH"];
                Bash.StartInfo.EnvironmentVariables["CYGPATH"] = loc.CygwinPath;
                // HOME points at the toolchain folder, the same folder used as the working
                // directory below.
                Bash.StartInfo.EnvironmentVariables["HOME"] = loc.ToolChainPath;
                Bash.StartInfo.EnvironmentVariables["SHELL"] = "/bin/bash";
                Bash.StartInfo.WorkingDirectory = loc.ToolChainPath;
                Bash.StartInfo.FileName = Path.Combine(loc.CygwinPath, "Bash.exe");
                // Process.Start returns true when it started a new process.
                return Bash.Start();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Receives every non-blank stdout line from Bash_OutputDataReceived on the reader thread.
        /// The pattern-based commands clear it before sending, when they clear it at all, and
        /// snapshot it with CopyMessages after their wait. Methods that skip the clear therefore
        /// hand back every line gathered since the last clear.
        /// </summary>
        private List<string> _messages = new List<string>();

        public GDBProcess()
        {
            // CurrentResult starts as an empty ParseResult, so the stop handler and the command
            // methods can write into it before anything has been parsed.
            CurrentResult = new ParseResult();
        }

        /// <summary>
        /// bash process
        /// </summary>
        private Process Bash { get; set; }

        /// <summary>
        /// 獲取bash process是否已經結束
        /// </summary>
        public bool HasExited
        {
            get
            {
                // A null Bash counts as exited. Once Kill has called Close, reading
                // Process.HasExited throws InvalidOperationException, and the catch reports that
                // state as exited too.
                try { return this.Bash == null || this.Bash.HasExited; }
                catch { return true; }
            }
        }

        /// <summary>
        /// GDB process
        /// </summary>
        private Process GDB { get; set; }

        /// <summary>
        /// 獲取GDB process是否已經結束
        /// </summary>
        public bool GDBHasExited
        {
            get
            {
                // Same rules as HasExited, applied to the gdb process found by LinkGDB: null,
                // closed or exited all read as true.
                try { return this.GDB == null || this.GDB.HasExited; }
                catch { return true; }
            }
        }
        /// <summary>
        /// 使用的 AndesTool 底層檔案位置
        /// </summary>
        public AndesInstallLocation AndesTool { get; set; }

        /// <summary>
        /// Shared result store. The stop handler, the command methods and UpdateCurrentResult write
        /// parsed locations, breakpoints, registers, watches and other values into it.
        /// </summary>
        public ParseResult CurrentResult { get; set; }

        /// <summary>
        /// Created anew by each successful Start and null before that. Every command and both
        /// output handlers route through this one instance.
        /// </summary>
        private GDBParserUtile ParserManager { get; set; }

        /// <summary>
        /// Raised by ParserManager_OnStop after CurrentResult.Location has been updated.
        /// </summary>
        public event System.Action OnPause;
        /// <summary>
        /// Raised by Run only when its parser reports success.
        /// </summary>
        public event System.Action OnRun;
        /// <summary>
        /// 啟動GDB Server
        /// </summary>
        /// <returns>是否啟動成功</returns>
        public bool Start()
        {
            // A shell that is still running makes Start return true at once, without relaunching
            // or re-linking gdb.
            if (!HasExited) return true;

            try
            {
                // Each call builds a new Bash Process. The handlers are attached to this object
                // only.
                this.Bash = new Process() { EnableRaisingEvents = true };
                Bash.StartInfo.CreateNoWindow = true;
                Bash.StartInfo.UseShellExecute = false;
                // All three streams are redirected, so commands can be written to stdin and both
                // output streams read line by line as events.
                Bash.StartInfo.RedirectStandardInput = true;
                Bash.StartInfo.RedirectStandardOutput = true;
                Bash.StartInfo.RedirectStandardError = true;
                Bash.StartInfo.EnvironmentVariables["PATH"] = AndesTool.CygwinPath + ";" + AndesTool.CygwinPath + ";" + AndesTool.ToolChainPath + ";" + Bash.StartInfo.EnvironmentVariables["PATH"];
                Bash.StartInfo.EnvironmentVariables["CYGPATH"] = this.AndesTool.CygwinPath;
                Bash.StartInfo.EnvironmentVariables["HOME"] = this.AndesTool.ToolChainPath;
                Bash.StartInfo.EnvironmentVariables["SHELL"] = "/bin/bash";
                Bash.StartInfo.WorkingDirectory = this.AndesTool.ToolChainPath;
                Bash.StartInfo.FileName = Path.Combine(this.AndesTool.CygwinPath, "Bash.exe");
                // Handlers are attached before Start. BeginOutputReadLine and BeginErrorReadLine
                // below are what make the DataReceived events fire at all.
                Bash.OutputDataReceived += Bash_OutputDataReceived;
                Bash.ErrorDataReceived += Bash_ErrorDataReceived;
                Bash.Exited += Bash_Exited;

                Bash.Start();
                Bash.BeginOutputReadLine();
                Bash.BeginErrorReadLine();

                // A fresh parser manager per launch, with its stop notification wired to
                // ParserManager_OnStop before gdb is started.
                ParserManager = new GDBParserUtile();
                ParserManager.OnStop += ParserManager_OnStop;

                // The result depends on gdb linking. If Bash starts but LinkGDB fails, Start
                // returns false while Bash keeps running. A later Start then returns true early,
                // so LinkGDB has to be called directly to retry gdb.
                return LinkGDB();
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Stores the stop location first, so OnPause handlers read the new location. Only after
        /// those handlers have run does it record a breakpoint hit in CurrentResult.
        /// </summary>
        void ParserManager_OnStop(LocationInfo loc, bool breakpoinHit)
        {
            this.CurrentResult.Location = loc;
            this.OnPause?.Invoke();
            if (breakpoinHit)
                this.CurrentResult.BreakpointHit();
        }
        private void Bash_Exited(object sender, EventArgs e)
        {
            // Unsubscribes itself, then deletes the file at CurrentPath, which is the path last
            // passed to LoadSymbol. File.Exists returns false for a null path, so nothing is
            // deleted when no symbol file was loaded.
            this.Bash.Exited -= Bash_Exited;

            if (File.Exists(CurrentPath))
            {
                File.Delete(CurrentPath);
            }
        }
        /// <summary>
        /// 連接到GDB
        /// </summary>
        /// <returns></returns>
        public bool LinkGDB()
        {
            // gdb runs inside the shell, so a dead or missing Bash means gdb cannot be linked.
            if (this.HasExited)
                return false;

            // A new gdb is launched only when none is tracked or the tracked one has exited.
            // Otherwise the existing link counts as success.
            if (GDBHasExited)
            {
                LinkGDBParser parser = new LinkGDBParser();
                try
                {
                    // Taken before the command is written, so a gdb started by this call has a
                    // StartTime later than link_time.
                    var link_time = DateTime.Now;

                    // The parser is registered before the command is written, so it is in place
                    // before any reply can reach ParserManager.Parse from the reader thread.
                    ParserManager.Add(parser);

                    LogInput("nds32le-elf-gdb -q --interpreter=mi2");
                    // Setting NewLine on the stdin writer makes this and every later WriteLine end
                    // with a Unix line feed for Bash.
                    this.Bash.StandardInput.NewLine = "\n";
                    // -q suppresses the banner, and --interpreter=mi2 makes gdb reply with MI
                    // records, which the parsers read.
                    this.Bash.StandardInput.WriteLine("nds32le-elf-gdb -q --interpreter=mi2");

                    ParserManager.WaitForParse(parser);

                    if (parser.Success)
                    {
                        // Picks the nds32le-elf-gdb process started after link_time with the
                        // smallest positive gap. Example: link_time 100, and processes started at
                        // 50, 103 and 110 give gaps of -50, 3 and 10, so the one at 103 is chosen.
                        // When no candidate started later, GDB is left as it was. LinkGDB still
                        // returns the parser's result, and Pause cannot signal until GDB is set.
                        var ticks = Int64.MaxValue;

                        foreach (var item in Process.GetProcessesByName(EXE_NDS32LE_ELF_GDB))
                        {

                            var gap = item.StartTime.Ticks - link_time.Ticks;

                            if (gap > 0 && gap < ticks)
                            {
                                ticks = gap;

                                GDB = item;
                            }
                        }

                    }
                    // Reports the parser result whether or not a matching process was found above.
                    return parser.Success;
                }
                catch
                {
                    // On an exception the parser is taken back out, so it does not stay registered
                    // for later output.
                    ParserManager.Remove(parser);
                    return false;
                }
            }
            else
                return true;
        }

        /// <summary>
        /// 連接目標
        /// </summary>
        /// <returns>是否連線成功</returns>
        public bool TargetRemote(int port)
        {
            // A dead shell means no command can be sent, so the call fails before the skip counter
            // is touched.
            if (this.HasExited)
                return false;

            // Raised before the command goes out, so a "Target disconnected." line printed while
            // this reconnect is in flight is skipped by the output handler instead of raising
            // ConnectionLost.
            _skipTargetErrorCount++; 
            
            TargetRemoteParser parser = new TargetRemoteParser();
            try
            {
                ParserManager.Add(parser);

                LogInput($"target remote :{port}");
                // gdb treats "target remote :port" with no host as the local machine, for example
                // "target remote :9899".
                this.Bash.StandardInput.WriteLine($"target remote :{port}");

                ParserManager.WaitForParse(parser);
                // Set back to zero rather than decremented after the wait, so skips left unused do
                // not carry over to later disconnects.
                _skipTargetErrorCount = 0;

                return parser.Success;
            }
            catch
            {
                ParserManager.Remove(parser);
                return false;
            }
        }

        /// <summary>
        /// 刪除GDB process
        /// </summary>
        public void KillGDB()
        {
            // Only a tracked gdb that is still alive is killed. WaitForExit has no limit here, and
            // Close releases the handle, after which GDBHasExited reads true. Errors, such as the
            // process exiting between the check and Kill, are ignored.
            if (this.GDBHasExited)
                return;

            try
            {
                this.GDB.Kill();
                this.GDB.WaitForExit();
                this.GDB.Close();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Kill Bash Progress
        /// </summary>
        public void Kill()
        {
            try
            {
                // gdb is killed before its parent shell. Bash then gets up to 1000 ms to exit
                // before its handle is closed, and any failure is ignored.
                if (this.HasExited)
                    return;

                KillGDB();

                this.Bash.Kill();
                this.Bash.WaitForExit(1000);
                this.Bash.Close();
            }
            catch
            {

            }
            return;
        }

        /// <summary>
        /// Load File To Flash
        /// </summary>
        /// <returns></returns>
        public bool LoadFile()
        {
            // LoadFile sends gdb "load". CurrentResult.WatchList is emptied before the command is
            // sent, so it holds no watches afterwards whether or not the load succeeds.
            LoadParser parser = new LoadParser();
            try
            {
                CurrentResult.WatchList.Clear();

                ParserManager.Add(parser);

                LogInput("load");
                this.Bash.StandardInput.WriteLine("load");

                // Unlike the other calls, this wait also receives the tracked gdb process handle.
                ParserManager.WaitForParse(parser, GDB);

                if (parser.Success)
                {
                    // A successful load is followed by reset-and-hold, without the NX1F steps and
                    // without breaking in main, then a 200 ms pause. A failed reset makes LoadFile
                    // return false even though the load itself parsed as a success.
                    if (this.ResetHold(false, false))
                    {
                        Thread.Sleep(200);
                        return true;
                    }

                    return false;
                }
                else
                    return parser.Success;
            }
            catch
            {
                ParserManager.Remove(parser);
                return false;
            }
        }

        /// <summary>
        /// The last path given to LoadSymbol. Bash_Exited deletes the file it names.
        /// </summary>
        private string CurrentPath { get; set; }

        public bool LoadSymbol(string path)
        {
            // Stored before the command is sent, so the path is kept even when loading fails.
            this.CurrentPath = path;
            FileParser parser = new FileParser();
            try
            {
                // Backslashes become forward slashes, and the path is sent quoted, for example
                // C:\fw\app.elf is sent as file "C:/fw/app.elf". The logged line leaves the quotes
                // out.
                var absPath = path.Replace("\\", "/");
                ParserManager.Add(parser);

                LogInput("file " + absPath);
                this.Bash.StandardInput.WriteLine($"file \"{absPath}\"");

                ParserManager.WaitForParse(parser);

                return parser.Success;
            }
            catch
            {
                ParserManager.Remove(parser);
                return false;
            }
        }

        /// <summary>
        /// 連續跑、直到被中斷發生為止。
        /// </summary>
        /// <returns>執行是否成功。 / 中斷點 / watch point 觸發</returns>
        public bool Run()
        {
            // Sends the CLI continue command "c". OnRun is raised only after the parser reports
            // success.
            RunParser parser = new RunParser();
            try
            {
                ParserManager.Add(parser);

                LogInput("c");
                this.Bash.StandardInput.WriteLine("c");

                ParserManager.WaitForParse(parser);
                if (parser.Success)
                    this.OnRun?.Invoke();

                return parser.Success;
            }
            catch
            {
                ParserManager.Remove(parser);
                return false;
            }
        }

        /// <summary>
        /// 單步執行,遇到 function 呼叫時, 不進入 function 內執行。
        /// </summary>
        /// <returns></returns>
        public bool Next()
        {
            // Sends the CLI "next" through a dedicated NextParser. StepOver below sends "n"
            // through a pattern wait instead.
            NextParser parser = new NextParser();

            try
            {
                ParserManager.Add(parser);

                LogInput("next");
                this.Bash.StandardInput.WriteLine("next");

                ParserManager.WaitForParse(parser);

                return parser.Success;
            }
            catch
            {
                ParserManager.Remove(parser);
                return false;
            }
        }

        /// <summary>
        /// Return Reset Input
        /// </summary>
        /// <returns></returns>
        public bool ResetHold(bool breakInMain = false, bool isNX1F = false)
        {
            // With isNX1F, reset-and-hold is never sent. Instead pc is set to 0, the target runs
            // to the _CHANGE_LLDO_TRIM breakpoint, and R2 is adjusted, each step returning false
            // on failure. Without NX1F, reset-and-hold goes through the parser.
            ResetHoldParser parser = new ResetHoldParser();
            try
            {
                if (isNX1F)
                {
                    if (!this.SetRegister("pc", 0))
                        return false;

                    if (!this.BreakAfterLoadOptions())
                        return false;

                    if (!this.Change_NX1EF_LLDO_Trim_Value())
                        return false;
                }
                else
                {
                    ParserManager.Add(parser);

                    LogInput("reset-and-hold");
                    this.Bash.StandardInput.WriteLine("reset-and-hold");

                    ParserManager.WaitForParse(parser);
                }

                // Break in Main
                if (breakInMain)
                    this.InserBreakPointInMain(isNX1F);

                // On the NX1F path the parser was never registered, so isNX1F short-circuits the
                // check and that path returns true once all three steps pass.
                return isNX1F || parser.Success;
            }
            catch
            {
                ParserManager.Remove(parser);
                return false;
            }
        }

        /// <summary>
        /// Runs three pattern waits in turn. First it inserts a temporary (-t) breakpoint at main,
        /// made hardware (-h) for NX1F. Then it continues, waiting for "running". Finally it waits
        /// for "breakpoint-modified" without sending anything, because that output follows the
        /// continue. Only the last wait decides the result, and the watch list is emptied
        /// afterwards.
        /// </summary>
        public bool InserBreakPointInMain(bool isNX1F)
        {
            // The empty pattern is set before the insert, and each later SetPattern comes before
            // the line whose reply it waits for.
            ParserManager.SetPattern("");

            if (isNX1F)
            {
                LogInput("-break-insert -t -h main");
                this.Bash.StandardInput.WriteLine("-break-insert -t -h main");
            }
            else
            {
                LogInput("-break-insert -t main");
                this.Bash.StandardInput.WriteLine("-break-insert -t main");
            }
            ParserManager.WaitForExcute(1000);

            ParserManager.SetPattern("running");
            LogInput("c");
            this.Bash.StandardInput.WriteLine("c");
            ParserManager.WaitForExcute(1000);

            ParserManager.SetPattern("breakpoint-modified");
            ParserManager.WaitForExcute(1000);

            this.CurrentResult.WatchList.Clear();

            return ParserManager.Success;
        }

        /// <summary>
        /// Same three-step sequence as InserBreakPointInMain, but the temporary hardware breakpoint
        /// is at _CHANGE_LLDO_TRIM. ResetHold calls this after setting pc to 0, so the target runs
        /// from address 0 until that symbol.
        /// </summary>
        public bool BreakAfterLoadOptions()
        {
            ParserManager.SetPattern("");

            LogInput("-break-insert -t -h _CHANGE_LLDO_TRIM");
            this.Bash.StandardInput.WriteLine("-break-insert -t -h _CHANGE_LLDO_TRIM");

            ParserManager.WaitForExcute(1000);

            ParserManager.SetPattern("running");
            LogInput("c");
            this.Bash.StandardInput.WriteLine("c");
            ParserManager.WaitForExcute(1000);

            ParserManager.SetPattern("breakpoint-modified");
            ParserManager.WaitForExcute(1000);

            return ParserManager.Success;
        }

        /// <summary>
        /// 暫停目標，在啟動時設定暫停。
        /// </summary>
        /// <returns>執行是否成功</returns>
        public bool Pause()
        {
            // Interrupts a running target by sending SIGINT to the gdb process id with Cygwin's
            // kill.exe, rather than writing to stdin. gdb answers SIGINT by stopping the target,
            // and the parser waits for that reply.
            PauseParser parser = new PauseParser();
            try
            {
                ParserManager.Add(parser);
                LogInput("SIGINT");

                // The process id comes from LinkGDB. Without it no signal can be sent, so the call
                // fails here.
                if (GDB == null) return false;

                Process kill = new Process()
                {
                    StartInfo = new ProcessStartInfo()
                    {
                        CreateNoWindow = true,
                        UseShellExecute = false,
                        Arguments = string.Format("-SIGINT {0}", this.GDB.Id),
                        FileName = Path.Combine(AndesTool.CygwinPath, "kill.exe")
                    }
                };

                // kill.exe is not waited on. Completion is judged only by the parser seeing gdb's
                // stop reply.
                kill.Start();

                ParserManager.WaitForParse(parser);

                // After a successful pause the location is refreshed, and that refresh's result
                // becomes Pause's result.
                if (parser.Success)
                    return GetCurrentLocation();

                return parser.Success;
            }
            catch
            {
                ParserManager.Remove(parser);
                return false;
            }
        }

        /// <summary>
        /// 速記功能：取得當前位址資訊，並存到 CurrentResult 裡面
        /// </summary>
        /// <returns></returns>
        public bool GetCurrentLocation()
        {
            // Sends -stack-info-frame and copies the parsed location into CurrentResult. A parse
            // failure is only written to the log, and only when EnableLOG is set.
            FrameParser parser = new FrameParser();
            try
            {
                ParserManager.Add(parser);

                LogInput("-stack-info-frame");
                this.Bash.StandardInput.WriteLine("-stack-info-frame");

                ParserManager.WaitForParse(parser);

                if (parser.Success)
                {
                    this.CurrentResult.Location = parser.Location;
                }
                else
                {
                    this.Log("Parsing Location Info failed....");
                }
                return parser.Success;
            }
            catch
            {
                ParserManager.Remove(parser);
                return false;
            }
        }

        public bool GetStackFrameAddress(out int frameAddress)
        {
            // Left at -1 when parsing fails or an exception occurs, so callers can test it
            // together with the return value.
            frameAddress = -1;
            StackFrameParser parser = new StackFrameParser();
            try
            {
                ParserManager.Add(parser);

                // Uses the CLI "info frame" rather than an MI command. StackFrameParser reads the
                // frame address from its text.
                LogInput("info frame");
                this.Bash.StandardInput.WriteLine("info frame");

                ParserManager.WaitForParse(parser);

                if (parser.Success)
                {
                    frameAddress = parser.FrameAddress;
                }
                else
                {
                    this.Log("Parsing Stack Frame Address failed....");
                }
                return parser.Success;
            }
            catch
            {
                ParserManager.Remove(parser);
                return false;
            }
        }

        /// <summary>
        /// Prints TaskCtl[0] through TaskCtl[count-1] with one command each. Failed parses are
        /// skipped, so the list can be shorter than count and positions no longer match indexes. An
        /// exception stops the loop and returns what was gathered, and a count of zero or less
        /// gives an empty list.
        /// </summary>
        public List<TaskInfo> GetTaskInfo(int count)
        {
            List<TaskInfo> infos = new List<TaskInfo>();
            for (int i = 0; i < count; i++)
            {
                TaskCtlParser parser = new TaskCtlParser();

                try
                {
                    ParserManager.Add(parser);

                    LogInput($"p TaskCtl [{i}]");
                    this.Bash.StandardInput.WriteLine($"p TaskCtl [{i}]");

                    ParserManager.WaitForParse(parser);

                    if (parser.Success)
                    {
                        infos.Add(parser.Task);
                    }
                }
                catch
                {
                    ParserManager.Remove(parser);
                    break;
                }
            }

            return infos;
        }
        /// <summary>
        /// Step in into the function.
        /// </summary>
        /// <returns></returns>
        public bool StepIn()
        {
            // All five step methods set the "stopped" pattern and IgnoreGdbCount to 1 before
            // sending. On success they re-read the frame, so the result is GetCurrentLocation's.
            this.ParserManager.SetPattern("stopped");
            this.ParserManager.IgnoreGdbCount = 1;
            LogInput("s");
            this.Bash.StandardInput.WriteLine("s");
            this.ParserManager.WaitForExcute(1000);
            if (this.ParserManager.Success)
                return GetCurrentLocation();
            else
                return this.ParserManager.Success;
        }

        /// <summary>
        /// 速記功能：Step Over
        /// </summary>
        /// <returns></returns>
        public bool StepOver()
        {
            // Same sequence as StepIn with "n". A failed wait is written to the log before false
            // is returned.
            this.ParserManager.SetPattern("stopped");
            this.ParserManager.IgnoreGdbCount = 1;
            LogInput("n");
            this.Bash.StandardInput.WriteLine("n");
            this.ParserManager.WaitForExcute(1000);

            if (this.ParserManager.Success)
                return GetCurrentLocation();
            else
            {
                this.Log("StepOver Command Error...");
                return this.ParserManager.Success;
            }
        }

        /// <summary>
        /// 速記功能：執行目前正在執行的函式直到返回。
        /// </summary>
        /// <returns></returns>
        public bool StepOut()
        {
            // "finish" runs until the current function returns. The stop that follows is handled
            // like the other steps.
            this.ParserManager.SetPattern("stopped");
            this.ParserManager.IgnoreGdbCount = 1;
            LogInput("finish");
            this.Bash.StandardInput.WriteLine("finish");
            this.ParserManager.WaitForExcute(1000);

            if (this.ParserManager.Success)
                return GetCurrentLocation();
            else
                return this.ParserManager.Success;
        }

        /// <summary>
        /// Instruction-level step into, "si", with the same pattern and location refresh as StepIn.
        /// </summary>
        public bool StepInInstruction()
        {
            this.ParserManager.SetPattern("stopped");
            this.ParserManager.IgnoreGdbCount = 1;
            this.LogInput("si");
            this.Bash.StandardInput.WriteLine("si");
            this.ParserManager.WaitForExcute(1000);

            if (this.ParserManager.Success)
                return this.GetCurrentLocation();
            else
                return this.ParserManager.Success;
        }

        /// <summary>
        /// Instruction-level step over, "ni", with the same sequence as StepOver but no failure
        /// log.
        /// </summary>
        public bool StepOverInstruction()
        {
            this.ParserManager.SetPattern("stopped");
            this.ParserManager.IgnoreGdbCount = 1;
            this.LogInput("ni");
            this.Bash.StandardInput.WriteLine("ni");
            this.ParserManager.WaitForExcute(1000);

            if (this.ParserManager.Success)
                return this.GetCurrentLocation();
            else
                return this.ParserManager.Success;
        }

        /// <summary>
        /// 設定中斷點：基於指定地址
        /// </summary>
        /// <param name="address">中斷點地址</param>
        /// <returns>執行是否成功</returns>
        public bool AddBreakPoint(int address)
        {
            // The address is sent as uppercase hex, for example 4096 becomes "break *0x1000". A
            // negative int prints its 32-bit form, so -1 becomes *0xFFFFFFFF.
            AddBreakpointParser parser = new AddBreakpointParser();

            try
            {
                ParserManager.Add(parser);

                LogInput($"break *0x{address.ToString("X")}");
                this.Bash.StandardInput.WriteLine($"break *0x{address.ToString("X")}");

                ParserManager.WaitForParse(parser);

                // Only a parsed breakpoint is added to CurrentResult. The method still returns
                // true whenever no exception occurred.
                if (parser.Breakpoint != null)
                {
                    this.CurrentResult.BreakpointList.Add(parser.Breakpoint);
                }

                return true;
            }
            catch
            {
                ParserManager.Remove(parser);
                return false;
            }
        }

        /// <summary>
        /// 設定中斷點：基於原始檔檔名與行數
        /// </summary>
        /// <param name="file">原始檔檔名，至少有副檔名。</param>
        /// <param name="line">行數。</param>
        /// <returns>執行是否成功</returns>
        public BreakPointInfo AddBreakPoint(string file, int line)
        {
            // First asks gdb for "info line file:line". If that parse fails, null is returned and
            // no breakpoint command is sent.
            InfoParser infoParser = new InfoParser();

            try
            {
                ParserManager.Add(infoParser);

                LogInput($"info line {file}:{line}");
                this.Bash.StandardInput.WriteLine($"info line {file}:{line}");

                ParserManager.WaitForParse(infoParser);

                if (infoParser.Success == false)
                    return null;
            }
            catch
            {
                ParserManager.Remove(infoParser);
                return null;
            }


            // The two parsers have separate try blocks, so an exception removes only the parser
            // that was in flight.
            AddBreakpointParser parser = new AddBreakpointParser();

            try
            {
                ParserManager.Add(parser);

                LogInput($"break {file}:{line}");
                this.Bash.StandardInput.WriteLine($"break {file}:{line}");

                ParserManager.WaitForParse(parser);

                if (parser.Breakpoint != null)
                {
                    this.CurrentResult.BreakpointList.Add(parser.Breakpoint);
                }

                // Returns the parsed breakpoint, which is also added to CurrentResult, or null
                // when none was parsed.
                return parser.Breakpoint;
            }
            catch
            {
                ParserManager.Remove(parser);
                return null;
            }
        }

        /// <summary>
        /// 設定中斷點：基於原始檔檔名與行數
        /// </summary>
        /// <param name="file">原始檔檔名，至少有副檔名。</param>
        /// <param name="line">行數。</param>
        /// <returns>執行是否成功</returns>
        public BreakPointInfo AddHwBreakPoint(string file, int line)
        {
            // Same two-phase check as AddBreakPoint(file, line), but the second command is
            // "hbreak", which asks gdb for a hardware breakpoint.
            InfoParser infoParser = new InfoParser();

            try
            {
                ParserManager.Add(infoParser);

                LogInput($"info line {file}:{line}");
                this.Bash.StandardInput.WriteLine($"info line {file}:{line}");

                ParserManager.WaitForParse(infoParser);

                if (infoParser.Success == false)
                    return null;
            }
            catch
            {
                ParserManager.Remove(infoParser);
                return null;
            }


            AddBreakpointParser parser = new AddBreakpointParser();

            try
            {
                ParserManager.Add(parser);

                LogInput($"hbreak {file}:{line}");
                this.Bash.StandardInput.WriteLine($"hbreak {file}:{line}");

                ParserManager.WaitForParse(parser);

                if (parser.Breakpoint != null)
                {
                    this.CurrentResult.BreakpointList.Add(parser.Breakpoint);
                }

                return parser.Breakpoint;
            }
            catch
            {
                ParserManager.Remove(parser);
                return null;
            }
        }

        /// <summary>
        /// 設定中斷點條件
        /// </summary>
        /// <param name="num">中斷點編號。</param>
        /// <param name="condition">運算式。當判斷式為真時，會中斷運作。</param>
        /// <param name="messages">訊息。</param>
        /// <returns>執行是否成功</returns>
        public bool AddBreakPointCondition(int num, string condition, out string[] messages)
        {
            // The condition text is sent verbatim. _messages is not cleared first, so the returned
            // messages include earlier lines still in the buffer.
            this.ParserManager.SetPattern("done");
            this.LogInput($"-break-condition {num} {condition}");
            this.Bash.StandardInput.WriteLine($"-break-condition {num} {condition}");
            this.ParserManager.WaitForExcute(1000);
            this.CopyMessages(out messages);
            return this.ParserManager.Success;
        }

        /// <summary>
        /// 設定中斷點次數
        /// </summary>
        /// <param name="num">中斷點編號。</param>
        /// <param name="exeCount">次數；當執行次數為設定次數時會中斷運作。</param>
        /// <param name="messages">訊息。</param>
        /// <returns>執行是否成功</returns>
        public bool AddBreakPointExeCount(int num, int exeCount, out string[] messages)
        {
            // gdb's -break-after sets an ignore count: breakpoint num is skipped for its next
            // exeCount hits, and 0 clears the count. _messages is not cleared here either.
            this.ParserManager.SetPattern("done");
            this.LogInput($"-break-after {num} {exeCount}");
            this.Bash.StandardInput.WriteLine($"-break-after {num} {exeCount}");
            this.ParserManager.WaitForExcute(1000);
            this.CopyMessages(out messages);
            return this.ParserManager.Success;
        }

        /// <summary>
        /// 設定中斷點：基於函式名稱或全域變數名稱
        /// </summary>
        /// <param name="symbol">函式名稱或全域變數名稱</param>
        /// <returns>執行是否成功</returns>

        public BreakPointInfo InsertBreakpoint(string symbol)
        {
            // The symbol is appended verbatim after -break-insert, so any text it holds reaches
            // gdb as part of the command. A parsed breakpoint is added to CurrentResult.
            BreakpointInsertParser parser = new BreakpointInsertParser();
            try
            {
                ParserManager.Add(parser);

                LogInput("-break-insert " + symbol);
                this.Bash.StandardInput.WriteLine("-break-insert " + symbol);

                ParserManager.WaitForParse(parser);

                if (parser.Breakpoint != null)
                {
                    this.CurrentResult.BreakpointList.Add(parser.Breakpoint);
                }

                return parser.Breakpoint;
            }
            catch
            {
                ParserManager.Remove(parser);
                return null;
            }
        }

        /// <summary>
        /// 設定暫存中斷點，當中斷點被觸發後，會刪除此中斷點。
        /// </summary>
        /// <param name="symbol">函式名稱或全域變數名稱</param>
        /// <returns>執行是否成功</returns>
        public BreakPointInfo InsertTempBreakPoint(string symbol)
        {
            // -t makes gdb delete the breakpoint after its first hit. The entry added to
            // CurrentResult stays there after that.
            BreakpointInsertParser parser = new BreakpointInsertParser();
            try
            {
                ParserManager.Add(parser);

                LogInput("-break-insert -t " + symbol);
                this.Bash.StandardInput.WriteLine("-break-insert -t " + symbol);

                ParserManager.WaitForParse(parser);

                if (parser.Breakpoint != null)
                {
                    this.CurrentResult.BreakpointList.Add(parser.Breakpoint);
                }

                var result = parser.Success;

                return parser.Breakpoint;
            }
            catch
            {
                ParserManager.Remove(parser);
                return null;
            }
        }

        /// <summary>
        /// 設定暫停中斷點
        /// </summary>
        /// <param name="number">中斷點編號</param>
        public bool DisableBreakPoint(int number)
        {
            // Shares EnableBreakpointParser with EnableBreakPoint. Only the MI command differs.
            EnableBreakpointParser parser = new EnableBreakpointParser();

            try
            {
                ParserManager.Add(parser);

                LogInput($"-break-disable {number}");
                this.Bash.StandardInput.WriteLine($"-break-disable {number}");

                ParserManager.WaitForParse(parser);

                return parser.Success;
            }
            catch
            {
                ParserManager.Remove(parser);
                return false;
            }
        }

        /// <summary>
        /// 設定啟用中斷點
        /// </summary>
        /// <param name="number">中斷點編號</param>
        public bool EnableBreakPoint(int number)
        {
            // Sends -break-enable for the given number and reports the parser result.
            // CurrentResult.BreakpointList is not changed.
            EnableBreakpointParser parser = new EnableBreakpointParser();

            try
            {
                ParserManager.Add(parser);

                LogInput($"-break-enable {number}");
                this.Bash.StandardInput.WriteLine($"-break-enable {number}");

                ParserManager.WaitForParse(parser);

                return parser.Success;
            }
            catch
            {
                ParserManager.Remove(parser);
                return false;
            }
        }

        /// <summary>
        /// 移除中斷點
        /// </summary>
        /// <param name="num">中斷點編號。</param>
        /// <returns>執行是否成功</returns>
        public bool RemoveBreakPointAt(int num)
        {
            // Uses the CLI "delete". The matching entry in CurrentResult.BreakpointList is not
            // removed here.
            RemoveBreakpointParser parser = new RemoveBreakpointParser();

            try
            {
                ParserManager.Add(parser);

                LogInput($"delete {num}");
                this.Bash.StandardInput.WriteLine($"delete {num}");

                ParserManager.WaitForParse(parser);

                var result = parser.Success;

                return parser.Success;
            }
            catch
            {
                ParserManager.Remove(parser);
                return false;
            }
        }

        /// <summary>
        /// 取得中斷點清單
        /// </summary>
        /// <param name="messages">訊息。</param>
        /// <returns>執行是否成功</returns>
        public bool GetBreakPoints(out string[] messages)
        {
            // Waits with 3000, longer than the 1000 used for short replies, since the list can be
            // long. _messages is not cleared, so older buffered lines are included.
            this.ParserManager.SetPattern("done");
            this.LogInput("-break-list");
            this.Bash.StandardInput.WriteLine("-break-list");

            ParserManager.WaitForExcute(3000);
            CopyMessages(out messages);
            return this.ParserManager.Success;
        }

        /// <summary>
        /// 設定觀察者
        /// </summary>
        /// <param name="expression">Expression</param>
        /// <param name="access">Access</param>
        /// <param name="messages">Messages</param>
        /// <returns></returns>
        public bool AddWatchPoint(string expression, string access, out string[] messages)
        {
            // An empty access adds no option, so the line holds two spaces before the expression.
            // Otherwise access gets a dash, for example "r" gives "-break-watch -r counter", gdb's
            // read watchpoint.
            _messages.Clear();

            var opType = string.IsNullOrEmpty(access) ? string.Empty : "-" + access;

            this.ParserManager.SetPattern("done");
            this.LogInput("-break-watch " + opType + " " + expression);
            this.Bash.StandardInput.WriteLine("-break-watch " + opType + " " + expression);

            ParserManager.WaitForExcute(1000);

            CopyMessages(out messages);
            return this.ParserManager.Success;
        }

        /// <summary>
        /// 刪除观察点
        /// </summary>
        /// <param name="expression">Expression</param>
        public bool RemoveWatchPoint(string expression)
        {
            // Lists the breakpoints and parses them as a BreakpointList. Then it deletes the first
            // one whose Original_Location equals expression exactly. No match returns false
            // without sending a delete.
            BreakPointInfo breakpoint = null;

            string[] messages;
            if (GetBreakPoints(out messages) == false)
                return false;

            // UpdateCurrentResult has no case for BreakpointList, so this parse leaves
            // CurrentResult unchanged.
            foreach (BreakPointInfo item in ParseMessage(messages, DebugInfoType.BreakpointList, false).BreakpointList)
            {
                if (item.Original_Location == expression)
                {
                    breakpoint = item;
                    break;
                }
            }
            if (breakpoint == null)
                return false;

            this.ParserManager.SetPattern("done");
            this.LogInput(string.Format("-break-delete {0}", breakpoint.Num));
            this.Bash.StandardInput.WriteLine(string.Format("-break-delete {0}", breakpoint.Num));
            ParserManager.WaitForExcute(1000);

            return this.ParserManager.Success;
        }

        /// <summary>
        /// 該變暫存器的值
        /// </summary>
        /// <param name="reg">暫存器名稱</param>
        /// <param name="value">新值</param>
        /// <returns></returns>
        public bool SetRegister(string reg, int value)
        {
            // The pattern looks for an error record, so Success means gdb reported an error and
            // the result is inverted. A wait that ends without any error line counts as success.
            // Example: SetRegister("pc", 0) sends "set $pc=0".
            this.ParserManager.SetPattern(@"^error");
            this.LogInput($"set ${reg}={value}");
            this.Bash.StandardInput.WriteLine($"set ${reg}={value}");
            this.ParserManager.WaitForExcute(1000);

            return !this.ParserManager.Success;
        }

        /// <summary>
        /// 寫記憶體的值
        /// </summary>
        /// <param name="address">位址</param>
        /// <param name="value">新值</param>
        /// <returns></returns>
        public bool WriteMemory(int address, int value)
        {
            // The value is sent as hex, padded to 8 digits when its length is not a multiple of 8:
            // 26 gives "0000001A", so gdb writes the bytes 00 00 00 1A from the decimal address
            // upward. A negative value is already 8 digits, for example -1 gives FFFFFFFF. The
            // result does not depend on the wait.
            this.ParserManager.SetPattern("done");
            var str = value.ToString("X");
            if ((str.Length % 8) != 0)
                str = str.PadLeft(8, '0');
            this.LogInput($"-data-write-memory-bytes {address} 0x{str}");
            this.Bash.StandardInput.WriteLine($"-data-write-memory-bytes {address} 0x{str}");
            this.ParserManager.WaitForExcute(1000);

            return true;
        }

        /// <summary>
        /// 設定變數值
        /// </summary>
        /// <param name="variable">變數名稱</param>
        /// <param name="value">變數新值</param>
        /// <returns></returns>
        public bool SetVariable(string variable, int value)
        {
            // The value is sent in hex to a gdb variable object name, for example 255 gives
            // "-var-assign var1 0xFF". The method returns true regardless of the reply.
            this.ParserManager.SetPattern("done");
            this.LogInput("-var-assign " + variable + " 0x" + value.ToString("X"));
            this.Bash.StandardInput.WriteLine("-var-assign " + variable + " 0x" + value.ToString("X"));
            this.ParserManager.WaitForExcute(1000);

            return true;
        }

        /// <summary>
        /// 取得晶片暫存器值
        /// </summary>
        /// <returns>暫存器值</returns>
        public bool GetRegisters(out string[] messages)
        {
            // "x" selects hex output, and RegistersIndex is appended straight after it with no
            // separator added.
            _messages.Clear();

            var regIdx = CurrentResult.RegistersIndex;

            this.ParserManager.SetPattern("register-values");
            this.LogInput("-data-list-register-values x" + regIdx);
            this.Bash.StandardInput.WriteLine("-data-list-register-values x" + regIdx);

            ParserManager.WaitForExcute(3000);
            CopyMessages(out messages);
            return this.ParserManager.Success;
        }
        /// <summary>
        /// On success, CurrentResult.Registers is replaced with the parsed set. parser.Registers is
        /// returned even when Success is false, and null only after an exception.
        /// </summary>
        public Dictionary<string, int> GetRegisters(bool isNX1F)
        {
            RegisterValuesParser parser = new RegisterValuesParser();
            parser.IsNX1F = isNX1F;

            try
            {
                var regIdx = CurrentResult.RegistersIndex;

                ParserManager.Add(parser);

                LogInput("-data-list-register-values x" + regIdx);
                this.Bash.StandardInput.WriteLine("-data-list-register-values x" + regIdx);

                ParserManager.WaitForParse(parser);

                if (parser.Success)
                {
                    CurrentResult.Registers.Clear();
                    foreach (var item in parser.Registers)
                    {
                        CurrentResult.Registers.Add(item.Key, item.Value);
                    }
                }

                return parser.Registers;
            }
            catch
            {
                ParserManager.Remove(parser);

                return null;
            }
        }

        /// <summary>
        /// 讀取記憶體內容
        /// </summary>
        /// <param name="startAddress">起啟位址</param>
        /// <param name="size">區塊大小</param>
        /// <param name="messages">訊息</param>
        /// <returns>執行是否成功</returns>
        public bool ReadMemory(int startAddress, int size, out string[] messages)
        {
            // Address and size are sent in decimal. The raw reply lines are handed back for the
            // caller to parse.
            _messages.Clear();

            this.ParserManager.SetPattern("memory");
            this.LogInput($"-data-read-memory-bytes {startAddress} {size}");
            this.Bash.StandardInput.WriteLine($"-data-read-memory-bytes {startAddress} {size}");

            ParserManager.WaitForExcute(3000);
            CopyMessages(out messages);
            return this.ParserManager.Success;
        }
        /// <summary>
        /// The parsed memory block is returned directly. CurrentResult.Memory is not touched.
        /// </summary>
        public MemoryInfo ReadMemory(int startAddress, int size)
        {
            ReadMemoryParser parser = new ReadMemoryParser();
            try
            {
                ParserManager.Add(parser);

                LogInput($"-data-read-memory-bytes {startAddress} {size}");
                this.Bash.StandardInput.WriteLine($"-data-read-memory-bytes {startAddress} {size}");

                ParserManager.WaitForParse(parser);

                return parser.Memory;
            }
            catch
            {
                ParserManager.Remove(parser);
                return null;
            }
        }

        /// <summary>
        /// 取得變數內容
        /// </summary>
        /// <param name="messages">訊息</param>
        /// <returns>執行是否成功</returns>
        public bool GetVariables(out string[] messages)
        {
            // The old variable list is emptied first. _messages is cleared only once, so the
            // argument and local replies both end up in the returned copy. The result reflects
            // only the second wait.
            if (this.CurrentResult.VariableInfo != null && this.CurrentResult.VariableInfo.VariableList != null)
                this.CurrentResult.VariableInfo.VariableList.Clear();

            _messages.Clear();

            this.ParserManager.SetPattern("stack-args");
            // The argument 1 asks gdb to include values with the names.
            this.LogInput("-stack-list-arguments 1");
            this.Bash.StandardInput.WriteLine("-stack-list-arguments 1");
            ParserManager.WaitForExcute(1000);

            this.ParserManager.SetPattern("locals");
            this.LogInput("-stack-list-locals 1");
            this.Bash.StandardInput.WriteLine("-stack-list-locals 1");
            ParserManager.WaitForExcute(1000);

            CopyMessages(out messages);
            return this.ParserManager.Success;
        }

        /// <summary>
        /// 取得位址範圍內組合語言内容。
        /// </summary>
        /// <param name="start">起始位址。</param>
        /// <param name="end">結束位址。</param>
        /// <param name="messages">訊息。</param>
        /// <returns></returns>
        public bool GetDisassembly(int start, int end, out string[] messages)
        {
            _messages.Clear();

            // Start and end addresses are sent in decimal. Mode 1 asks gdb for source lines mixed
            // with instructions. The 10000 wait is the longest used here.
            this.ParserManager.SetPattern("asm_insns");
            this.LogInput($"-data-disassemble -s {start} -e {end} -- 1");
            this.Bash.StandardInput.WriteLine($"-data-disassemble -s {start} -e {end} -- 1");

            ParserManager.WaitForExcute(10000);
            CopyMessages(out messages);
            return this.ParserManager.Success;
        }

        /// <summary>
        /// 取得原始檔與行數範圍內組合語言内容。
        /// </summary>
        /// <param name="filename">原始檔檔名與副檔名。</param>
        /// <param name="line">行數。</param>
        /// <param name="messages">訊息。</param>
        /// <returns></returns>
        public bool GetDisassembly(string filename, int line, out string[] messages)
        {
            _messages.Clear();

            // Mode 3 asks for source lines mixed with instructions and raw opcode bytes, starting
            // from the given file and line.
            this.ParserManager.SetPattern("asm_insns");
            this.LogInput($"-data-disassemble -f {filename} -l {line} -- 3");
            this.Bash.StandardInput.WriteLine($"-data-disassemble -f {filename} -l {line} -- 3");

            ParserManager.WaitForExcute(10000);
            CopyMessages(out messages);
            return this.ParserManager.Success;
        }

        /// <summary>
        /// 檢視運算式的值。
        /// </summary>
        /// <param name="expr">運算式。</param>
        /// <param name="messages">訊息。</param>
        /// <returns></returns>
        public bool GetExpression(string expr, out string[] messages)
        {
            _messages.Clear();

            // The expression is sent verbatim, and the wait ends on a reply containing "value".
            this.ParserManager.SetPattern("value");
            this.LogInput("-data-evaluate-expression " + expr);
            this.Bash.StandardInput.WriteLine("-data-evaluate-expression " + expr);

            ParserManager.WaitForExcute(3000);
            CopyMessages(out messages);
            return this.ParserManager.Success;
        }

        /// <summary>
        /// 新增觀察者
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>

        public WatchInfo AddWatch(string symbol)
        {
            // "-" lets gdb choose the variable object name, and "@" makes it a floating object,
            // re-evaluated in whatever frame is current at each update. Every parsed entry is
            // added to CurrentResult.WatchList.
            AddWatchParser parser = new AddWatchParser();

            try
            {
                ParserManager.Add(parser);

                LogInput("-var-create - @ " + symbol);
                this.Bash.StandardInput.WriteLine("-var-create - @ " + symbol);

                ParserManager.WaitForParse(parser);

                if (parser.WatchList != null)
                {
                    foreach (var item in parser.WatchList)
                    {
                        this.CurrentResult.WatchList.Add(item);
                    }
                    return parser.Watch;
                }
                else
                    return null;
            }
            catch
            {
                ParserManager.Remove(parser);
                return null;
            }
        }

        public bool AddWatch(string symbol, out string[] messages)
        {
            _messages.Clear();

            this.ParserManager.SetPattern("name");
            this.LogInput("-var-create - @ " + symbol);
            // This WriteLine overload formats its arguments, so the symbol replaces {0}, and
            // braces inside the symbol are not read as format items.
            this.Bash.StandardInput.WriteLine("-var-create - @ {0}", symbol);

            ParserManager.WaitForExcute(3000);
            CopyMessages(out messages);
            return this.ParserManager.Success;
        }

        /// <summary>
        /// Lists the children with their values and parses the buffer as WatchChildNode, which also
        /// replaces CurrentResult.WatchChildList. For each child with ChildNum above 0 it recurses
        /// and stores the result as that child's ChildList. Example: children a (0) and b (2) lead
        /// to one nested call, for b.
        /// </summary>
        public bool GetChildList(string varName, out List<WatchChildInfo> childInfos)
        {
            childInfos = null;
            _messages.Clear();
            this.ParserManager.SetPattern("children");
            this.LogInput("-var-list-children 1 " + varName);
            this.Bash.StandardInput.WriteLine("-var-list-children 1 " + varName);

            ParserManager.WaitForExcute(3000);

            if (!this.ParserManager.Success)
                return false;

            var childInfo = ParseMessage(_messages.ToArray(), DebugInfoType.WatchChildNode, false);

            foreach (var child in childInfo.WatchChildList)
            {
                if (child.ChildNum > 0)
                {
                    List<WatchChildInfo> subItems;
                    // Each nested call clears _messages and overwrites
                    // CurrentResult.WatchChildList. After recursion that list holds the last level
                    // parsed, and the returned Success comes from the last wait.
                    if (GetChildList(child.Name, out subItems))
                    {
                        child.ChildList = subItems;
                    }
                }
            }

            childInfos = childInfo.WatchChildList;

            return this.ParserManager.Success;
        }
        /// <summary>
        /// 方式SetPoint更新
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="messages"></param>
        /// <returns></returns>
        public bool UpdateWatch(string symbol, out string[] messages)
        {
            _messages.Clear();

            // Waits for "changelist" with 5000, since gdb may report many changed children.
            this.ParserManager.SetPattern("changelist");
            this.LogInput("-var-update 1 " + symbol);
            this.Bash.StandardInput.WriteLine("-var-update 1 {0}", symbol);

            ParserManager.WaitForExcute(5000);
            CopyMessages(out messages);
            return this.ParserManager.Success;
        }

        /// <summary>
        /// 方式Polling监控
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        public WatchInfo UpdateWatch(string symbol)
        {
            // The parsed changes replace CurrentResult.WatchUpdateList. They are then applied to
            // the matching watch tree in CurrentResult.WatchList.
            UpdateWatchParser parser = new UpdateWatchParser();

            try
            {
                ParserManager.Add(parser);

                LogInput("-var-update 1 " + symbol);
                this.Bash.StandardInput.WriteLine($"-var-update 1 " + symbol);

                ParserManager.WaitForParse(parser);

                if (parser.WatchList != null)
                {

                    if (this.CurrentResult.WatchUpdateList == null)
                        this.CurrentResult.WatchUpdateList = new List<WatchInfo>();
                    this.CurrentResult.WatchUpdateList.Clear();
                    foreach (var item in parser.WatchList)
                    {
                        this.CurrentResult.WatchUpdateList.Add(item);
                    }

                    WatchUpdateResultProcessor(parser.WatchList, symbol);
                    return parser.Watch;
                }
                else
                    return null;
            }
            catch
            {
                ParserManager.Remove(parser);
                return null;
            }
        }

        /// <summary>
        /// 方式Polling監控
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public bool UpdateWatch(out IList<WatchInfo> list)
        {
            UpdateAllWatchParser parser = new UpdateAllWatchParser();

            try
            {
                ParserManager.Add(parser);

                // "*" with --all-values updates every variable object. The list goes straight to
                // the caller without touching CurrentResult.
                LogInput("-var-update --all-values *");
                this.Bash.StandardInput.WriteLine($"-var-update --all-values *");

                ParserManager.WaitForParse(parser);

                list = parser.Watches;

                return parser.Success;
            }
            catch
            {
                list = null;
                ParserManager.Remove(parser);
                return false;
            }
        }

        /// <summary>
        /// 轉換型態
        /// </summary>
        /// <param name="type">型態名稱</param>
        /// <param name="convertedType">轉換後的型態</param>
        public bool ConvertType(string type, out string convertedType)
        {
            // Reads the "type = ..." text from gdb's console lines. For ~"type = int\n", first is
            // 1 and end is the 'n' at 13, so Substring(2, 10) gives "type = int" and the regex
            // captures "int". The first matching line wins. Const is re-added first and volatile
            // second, so both give "volatile const int".
            convertedType = string.Empty;
            _messages.Clear();

            this.ParserManager.SetPattern("done");
            this.LogInput("ptype " + type);
            this.Bash.StandardInput.WriteLine("ptype {0}", type);

            ParserManager.WaitForExcute(3000);

            var isConst = type.Contains("const ");
            var isVolatile = type.Contains("volatile ");

            Regex regex = new Regex(@"type = (.+)");
            foreach (var msg in _messages)
            {
                var first = msg.IndexOf('"');
                var end = msg.LastIndexOf('n');
                var temp = msg.Substring(first + 1, end - first - 2);

                var match = regex.Match(temp);
                if (match.Success == true)
                {
                    convertedType = match.Groups[1].Value;
                    if (isConst)
                        convertedType = "const " + convertedType;
                    if (isVolatile)
                        convertedType = "volatile " + convertedType;

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Copies the target's current SysTick value into sleep_time_init through a gdb expression
        /// and reports the parser result.
        /// </summary>
        public bool Reset_sleep_time_init()
        {
            Set_sleep_time_init_Parser parser = new Set_sleep_time_init_Parser();

            try
            {
                ParserManager.Add(parser);

                LogInput("set variable sleep_time_init = SysTick");
                this.Bash.StandardInput.WriteLine("set variable sleep_time_init = SysTick");

                ParserManager.WaitForParse(parser);

                var result = parser.Success;

                return parser.Success;
            }
            catch
            {
                ParserManager.Remove(parser);
                return false;
            }
        }

        /// <summary>
        /// Writes the new value and text only when the child's name equals symbol. The return tells
        /// WatchChildUpdateProcessor whether to stop searching.
        /// </summary>
        protected bool UpdateChildItem(ref WatchChildInfo watch, string symbol, string valueString, double value)
        {
            if (watch.Name == symbol)
            {
                watch.ValueString = valueString;
                watch.Value = value;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Forwards error notices to the parser manager when one exists. The output handlers call
        /// it before raising any callback.
        /// </summary>
        public void TargetError()
        {
            this.ParserManager?.TargetError();
        }

        #region Event Hander

        /// <summary>
        /// stderr lines go to the parser but are neither logged nor added to _messages. "aborted",
        /// compared in lower case, first marks a target error and then asks for a debugger restart.
        /// </summary>
        private void Bash_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(e.Data))
            {
                ParserManager?.Parse(e.Data);

                if (e.Data.ToLower().Contains("aborted"))
                {
                    this.TargetError();
                    this.RestartDebugger?.Invoke();
                }
            }
            return;
        }


        /// <summary>
        /// A fixed file under the user's local application data folder. File.AppendAllText does not
        /// create missing folders, so writes fail, silently, until that folder exists.
        /// </summary>
        private static string LogPath => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Quaneno\\Q-Code\\GDB.log";
        public bool EnableLOG { get; set; }

        /// <summary>
        /// Deletes the log file. Log starts a new one on its next write.
        /// </summary>
        public void Clear()
        {
            if (File.Exists(LogPath))
                File.Delete(LogPath);
        }
        /// <summary>
        /// Order matters: each line is logged, buffered and parsed before its text is checked. So
        /// callers waiting on a pattern still see the line, and one line can trigger several of the
        /// checks below.
        /// </summary>
        private void Bash_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(e.Data))
            {
                this.LogOutput(e.Data);
                _messages.Add(e.Data);

                ParserManager?.Parse(e.Data);

                // Compared case-sensitively. TargetError is always called, but a pending
                // TargetRemote skip consumes one count and returns early, skipping ConnectionLost
                // and every later check for that line.
                if (e.Data.Contains("Target disconnected."))
                {
                    this.TargetError();
                    if (_skipTargetErrorCount > 0)
                    {
                        _skipTargetErrorCount--;
                        return;
                    }
                    if (this.ConnectionLost != null)
                        this.ConnectionLost();
                }

                // Compared in lower case. After TargetError, ResetDevice is raised when a handler
                // is set.
                if (e.Data.ToLower().Contains("the program is not being run"))
                {
                    this.TargetError();
                    if (this.ResetDevice != null)
                        this.ResetDevice();
                }

                if (e.Data.ToLower().Contains("internal error"))
                {
                    this.TargetError();
                    if (this.RestartDebugger != null)
                        this.RestartDebugger();
                }

                // Only TargetError is called for this text. No callback follows.
                if (e.Data.Contains("Interrupted while waiting for the program."))
                {
                    TargetError();
                }
            }
            return;
        }
        #endregion

        /// <summary>
        /// 【層級：高】整理指定訊息陣列，解釋為對應的類型。
        /// </summary>
        /// <param name="messages">要整理的訊息陣列。</param>
        /// <param name="type">訊息的類型。</param>
        /// <returns></returns>
        public ParseResult ParseMessage(string[] messages, DebugInfoType type, bool isNX1F)
        {
            // Returns null for a null or empty array, for a type the factory has no parser for, or
            // when UpdateCurrentResult rejects the result. Lines are fed to the parser in their
            // original order.
            if (messages == null || messages.Length == 0)
                return null;

            GDBInfoParser parser = GDBInforParserFactory.CreatePraser(type, isNX1F);
            if (parser == null)
                return null;

            foreach (var item in messages)
            {
                parser.Parse(item);
            }

            if (this.UpdateCurrentResult(parser.Info, type) == false)
                return null;

            return parser.Info;
        }

        #region Watch Processors
        /// <summary>
        /// A null list counts as nothing to apply. The watch whose Name equals symbol is found
        /// first, and false means it is not in WatchList. An update with the watch's own name sets
        /// its value, text and scope. Any other name is searched for among its children.
        /// </summary>
        public bool WatchUpdateResultProcessor(List<WatchInfo> updateList, string symbol)
        {
            if (updateList == null)
                return true;

            WatchInfo mainWatch = null;
            foreach (var watch in this.CurrentResult.WatchList)
            {
                if (watch.Name == symbol)
                {
                    mainWatch = watch;
                    break;
                }
            }
            if (mainWatch == null)
                return false;

            foreach (var item in updateList)
            {
                if (item.Name == mainWatch.Name)
                {
                    mainWatch.ValueString = item.ValueString;
                    mainWatch.Value = item.Value;
                    mainWatch.InScope = item.InScope;
                }
                else
                {
                    if (mainWatch.ChildList != null && mainWatch.ChildList.Count != 0)
                    {
                        WatchChildUpdateProcessor(mainWatch.ChildList, item.Name, item.ValueString, item.Value);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Depth-first search that stops at the first child whose name matches. It descends into a
        /// child's ChildList only when that child's ChildNum is non-zero, and returns whether any
        /// child was updated.
        /// </summary>
        private bool WatchChildUpdateProcessor(List<WatchChildInfo> childList, string symbol, string valueString, double value)
        {
            bool result = false;
            foreach (WatchChildInfo child in childList)
            {
                WatchChildInfo findItem = child;

                if (findItem.Name == symbol)
                {
                    if (UpdateChildItem(ref findItem, symbol, valueString, value))
                    {
                        result = true;
                        break;
                    }
                }
                else if (child.ChildNum != 0)
                {
                    if (WatchChildUpdateProcessor(child.ChildList, symbol, valueString, value))
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        #endregion
        /// <summary>
        /// 修改 NX1 E/F 的 LLDO Trim 值（R2），並讀回確認。
        /// </summary>
        /// <returns></returns>
        public bool Change_NX1EF_LLDO_Trim_Value()
        {
            // Reads R2, sets bits 8 and 9, clears bit 10, writes it back as "r2" and reads it
            // again to confirm. Example: 0x500 OR 0x300 gives 0x700, and AND ~0x400 gives 0x300,
            // which must be read back for true.
            int r1Value;
            // Get R2
            if (!this.GetRegisters(true).TryGetValue("R2", out r1Value))
                return false;

            // (1 << 9) | (1 << 8) is 0x300, and ~(1 << 10) keeps every bit except 0x400. The casts
            // go through uint but compare as int at the end.
            uint newR2Value = (uint)(r1Value | (1 << 9) | (1 << 8));
            newR2Value = (uint)(newR2Value & (~(1 << 10)));

            //Write R2 New Value
            if (!this.SetRegister("r2", (int)newR2Value))
                return false;

            //Read R2
            if (!this.GetRegisters(true).TryGetValue("R2", out r1Value))
                return false;

            return ((int)newR2Value == r1Value);
        }
        /// <summary>
        /// 根據ParseResult的內容，更新CurrentResult。
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        protected bool UpdateCurrentResult(ParseResult result, DebugInfoType type)
        {
            // Merges one parsed result by type. BreakPoint and WatchPoint append only the first
            // entry, and Watch appends every entry. Disassembly, registers, child nodes and watch
            // updates replace the old contents, while Location, Memory and VariableInfo are
            // assigned. Value copies Data even when it is null. Types without a case change
            // nothing and still return true.
            switch (type)
            {
                case DebugInfoType.BreakPoint:
                    if (result.BreakpointList == null || result.BreakpointList.Count == 0)
                        return false;

                    this.CurrentResult.BreakpointList.Add(result.BreakpointList[0]);
                    break;
                case DebugInfoType.Disassembly:
                    if (result.DisassemblyList == null)
                        return false;

                    this.CurrentResult.DisassemblyList.Clear();
                    foreach (var item in result.DisassemblyList)
                    {
                        this.CurrentResult.DisassemblyList.Add(item);
                    }
                    break;
                case DebugInfoType.Location:
                    if (result.Location == null)
                        return false;

                    this.CurrentResult.Location = result.Location;
                    break;
                case DebugInfoType.Memory:
                    if (result.Memory == null)
                        return false;

                    this.CurrentResult.Memory = result.Memory;
                    break;
                case DebugInfoType.SocRegister:
                    if (result.Registers == null)
                        return false;
                    this.CurrentResult.Registers.Clear();
                    foreach (var item in result.Registers)
                    {
                        this.CurrentResult.Registers.Add(item.Key, item.Value);
                    }
                    break;
                case DebugInfoType.Variable:
                    if (result.VariableInfo == null)
                        return false;

                    this.CurrentResult.VariableInfo = result.VariableInfo;
                    break;
                case DebugInfoType.Watch:
                    if (result.WatchList == null)
                        return false;

                    foreach (var item in result.WatchList)
                    {
                        this.CurrentResult.WatchList.Add(item);
                    }
                    break;
                case DebugInfoType.WatchChildNode:
                    if (result.WatchChildList == null)
                        return false;

                    if (this.CurrentResult.WatchChildList == null)
                        this.CurrentResult.WatchChildList = new List<WatchChildInfo>();
                    this.CurrentResult.WatchChildList.Clear();
                    foreach (var item in result.WatchChildList)
                    {
                        this.CurrentResult.WatchChildList.Add(item);
                    }
                    break;
                case DebugInfoType.WatchUpdate:
                    if (result.WatchUpdateList == null)
                        return false;
                    if (this.CurrentResult.WatchUpdateList == null)
                        this.CurrentResult.WatchUpdateList = new List<WatchInfo>();
                    this.CurrentResult.WatchUpdateList.Clear();
                    foreach (var item in result.WatchUpdateList)
                    {
                        this.CurrentResult.WatchUpdateList.Add(item);
                    }
                    break;
                case DebugInfoType.WatchPoint:
                    if (result.WatchPointList == null || result.WatchPointList.Count == 0)
                        return false;

                    this.CurrentResult.WatchPointList.Add(result.WatchPointList[0]);
                    break;
                case DebugInfoType.Value:
                    this.CurrentResult.Data = result.Data;
                    break;
            }

            return true;
        }

        /// <summary>
        /// 複製一份Buff回應出來。
        /// </summary>
        /// <param name="messages"></param>
        protected void CopyMessages(out string[] messages)
        {
            // Copies the string references into a new array, so the caller's copy does not grow as
            // the reader thread adds lines.
            messages = new string[_messages.Count];
            _messages.CopyTo(messages);
        }
        #region Logger
        /// <summary>
        /// 輸入訊息
        /// </summary>
        /// <param name="text"></param>
        private void LogInput(string text)
        {
            // Prefixes the current local time so that input and output lines can be ordered in the
            // log.
            Log($"{DateTime.Now} (GDB Input): {text}");
        }

        /// <summary>
        /// 輸出訊息
        /// </summary>
        /// <param name="text"></param>
        private void LogOutput(string text)
        {
            Log($"{DateTime.Now} (GDB Output): {text}");
        }

        /// <summary>
        /// 輸出訊息，僅在EnableLOG啟用時寫入。
        /// </summary>
        /// <param name="text"></param>
        private void Log(string text)
        {
            // Returns at once when EnableLOG is off. Each entry starts with a newline and a space,
            // so the file begins with a blank line, and write errors are ignored.
            if (!EnableLOG) return;
            try
            {
                File.AppendAllText(LogPath, Environment.NewLine + " " + text);
            }
            catch
            {

            }
        }
        #endregion
    }
}
