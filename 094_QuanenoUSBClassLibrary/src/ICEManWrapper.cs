/*
 * Drives a remote debugging session: it starts a bash shell that runs iceman on port 1234, then
 * starts GDB, which attaches with "target remote :1234", and it controls GDB by writing text
 * commands to GDB's redirected standard input. Replies arrive asynchronously in
 * GDB_OutputDataReceived. That handler sets shared flags such as Success and HasGDBConnected, and
 * fills Registers, BreakPoints and CurrentLocation. The public methods write a command, then sleep
 * or poll with Sleep until a flag changes. ReceiveData and CurrentLocation.ReceiveInfo act as
 * modes that send output lines to the register or stop-location parser. Most commands return false
 * until CreateConnected has succeeded, and Dispose kills GDB, then the ICEman processes, then the
 * shell.
 */
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace Quaneno.USBClassLibrary
{
    class ICEManWrapper : IDisposable
    {
        /// <summary>
        /// Predicate polled by Sleep; returning true ends the wait early.
        /// </summary>
        private delegate bool ConditionEventHandle();

        #region Field
        /// <summary>
        /// Holds the tool directories. The constructor queries them once, and they are read
        /// whenever a process is started or Pause runs kill.
        /// </summary>
        private readonly AndesInstallLocation loc = new AndesInstallLocation();
        #endregion

        #region Constructor / Destructor
        public ICEManWrapper()
        {
            // The paths must be resolved before CreateBash, CreateGDB and Pause build PATH values
            // and executable paths from them.
            loc.Query();

            BreakPoints = new List<BreakPointInfo>();
            Registers = new RegInfoCollection();
            CurrentLocation = new StopLocationInfo();
        }

        /// <summary>
        /// Kills the child processes if the object is collected without Dispose having been called.
        /// </summary>
        ~ICEManWrapper()
        {
            Dispose();
        }
        #endregion

        /// <summary>
        /// True only when iceman has printed its ready message and GDB has printed its
        /// debugging-connection message.
        /// </summary>
        public bool HasConnected
        {
            get { return HasICEManConnected & HasGDBConnected; }
        }

        #region Properties
        protected bool HasICEManConnected
        {
            get;
            private set;
        }

        protected bool HasGDBConnected
        {
            get;
            private set;
        }

        protected Process Bash
        {
            get;
            private set;
        }

        protected Process GDB
        {
            get;
            private set;
        }

        /// <summary>
        /// Set by the output handler when GDB prints "Reading symbols from" or "Start address".
        /// LoadFile clears it before each command and then polls it.
        /// </summary>
        protected bool Success
        {
            get;
            set;
        }

        /// <summary>
        /// While true, every non-blank GDB output line goes to Registers.Parse and is not checked
        /// against any other marker.
        /// </summary>
        protected bool ReceiveData
        {
            get;
            set;
        }

        public StopLocationInfo CurrentLocation
        {
            get;
            private set;
        }

        public List<BreakPointInfo> BreakPoints
        {
            get;
            private set;
        }

        public RegInfoCollection Registers
        {
            get;
            private set;
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Does nothing if already connected. Otherwise it kills existing shells and starts a fresh
        /// one. It then waits up to 30 polls of 500 ms (about 15 s) for the ready message or for
        /// the shell to exit. If iceman is ready, it starts GDB and waits the same way for it, then
        /// returns the combined state.
        /// </summary>
        public bool CreateConnected()
        {
            if (!HasConnected)
            {
                // Kills every process named Bash on the machine, not only shells this object
                // started.
                CloseProcess();

                Thread.Sleep(100);
                CreateBash();

                // Skips the wait when the shell has already died.
                if (!Bash.HasExited)
                {
                    this.Sleep(30, CheckICEConnected);
                }

                if (HasICEManConnected)
                {
                    CreateGDB();
                    this.Sleep(30, CheckGDBConnected);
                }
            }

            return HasConnected;
        }

        /// <summary>
        /// Loads a temporary copy of the file. It sends "file", and sends "load" only if symbols
        /// were read, waiting up to 20 polls of 500 ms for Success after each. The copy is deleted
        /// in finally whether loading worked or not.
        /// </summary>
        public bool LoadFile(string path)
        {
            var tmp = TempFileManager.RequestTempFilePath("tmp");
            try
            {
                File.Copy(path, tmp, true);

                Success = false;

                string mappingPath = tmp.Replace("\\", "//");
                // Stops sending output lines to the stop-location buffer so GDB's replies reach
                // the Success markers. If collection was on, this also parses what was collected.
                CurrentLocation.ReceiveInfo = false;
                // Any "change the file" or "Load new symbol" prompt is answered with "y" by the
                // output handler.
                GDB.StandardInput.WriteLine("file {0}", mappingPath);
                this.Sleep(20, CheckSuccess);

                if (Success)
                {
                    Success = false;
                    GDB.StandardInput.WriteLine("load");
                    this.Sleep(20, CheckSuccess);
                }

                return Success;
            }
            catch (Exception e)
            {
                // Rethrows with the original message and keeps the caught exception as the inner
                // exception.
                throw new Exception(e.Message, e);
            }
            finally
            {
                if (File.Exists(tmp)) File.Delete(tmp);
            }
        }

        /// <summary>
        /// Sends continue and returns at once, without checking the connection or waiting for
        /// output.
        /// </summary>
        public bool Run()
        {
            GDB.StandardInput.WriteLine("Continue");

            CurrentLocation.ReceiveInfo = false;
            return true;
        }

        /// <summary>
        /// Interrupts the target first. If that reports failure, nothing is reset. The 1.5 s sleep
        /// gives reset-and-hold time before the method returns.
        /// </summary>
        public bool Reset()
        {
            if (!Pause())
                return false;

            GDB.StandardInput.WriteLine("reset-and-hold");
            CurrentLocation.ReceiveInfo = false;

            Thread.Sleep(1500);
            return true;
        }

        /// <summary>
        /// Sends SIGINT to the GDB process id through the kill tool in the shell's directory. GDB
        /// then prints the SIGINT line that makes the output handler collect the stop location.
        /// Returns true after 500 ms whatever kill did, and needs GDB to have been started.
        /// </summary>
        public bool Pause()
        {
            var proc = new Process();

            proc.StartInfo.CreateNoWindow = true;
            proc.StartInfo.UseShellExecute = false;

            proc.StartInfo.FileName = Path.Combine(loc.CygwinPath, "kill.exe");
            proc.StartInfo.Arguments = string.Format("-SIGINT {0}", GDB.Id);
            proc.Start();

            Thread.Sleep(500);
            return true;
        }

        public bool AddBreakPoint(int address)
        {
            if (!HasConnected) return false;

            GDB.StandardInput.WriteLine("break {0}", address);
            // Re-lists the breakpoints so BreakPoints holds GDB's numbers for the new entry.
            GetBreakPoints();

            return true;
        }

        public bool AddBreakPoint(string file, int line)
        {
            if (!HasConnected) return false;

            // Removes line breaks so the file name cannot split the command across lines; null
            // becomes an empty name.
            file = (file ?? string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty);
            GDB.StandardInput.WriteLine("break {0}:{1}", file, line);
            GetBreakPoints();

            return true;
        }

        /// <summary>
        /// Finds the GDB breakpoint number for the address in the cached list and deletes only the
        /// first match. If nothing matches, no delete is sent, but the list is still refreshed.
        /// </summary>
        public bool RemoveBreakPoint(int address)
        {
            if (!HasConnected) return false;

            foreach (var info in BreakPoints.Where(info => address == info.Address))
            {
                GDB.StandardInput.WriteLine("delete {0}", info.Num);
                break;
            }

            GetBreakPoints();
            return true;
        }

        public bool RemoveBreakPointAt(int num)
        {
            if (!HasConnected) return false;

            GDB.StandardInput.WriteLine("delete {0}", num);
            GetBreakPoints();

            return true;
        }

        public bool StepIn()
        {
            if (!HasConnected) return false;

            GDB.StandardInput.WriteLine("n");
            return true;
        }

        public bool StepOver()
        {
            if (!HasConnected) return false;

            GDB.StandardInput.WriteLine("s");
            return true;
        }

        /// <summary>
        /// Accepts only names already present in Registers and writes the value in hex. For
        /// example, "r1" with 255 gives "set $r1=0xFF", and -1 gives 0xFFFFFFFF. Afterwards every
        /// register is read again.
        /// </summary>
        public bool SetRegister(string reg, int value)
        {
            if (HasConnected && Registers.ContainsKey(reg))
            {
                GDB.StandardInput.WriteLine("set ${0}=0x{1}", reg, value.ToString("X"));

                Thread.Sleep(100);
                GetRegisters();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes a 32-bit word to target memory, e.g. address 4096 with value 1 gives "set
        /// *(unsigned int*)0x1000=0x1", then reads the registers again.
        /// </summary>
        public bool SetRegister(int address, int value)
        {
            if (HasConnected)
            {
                GDB.StandardInput.WriteLine("set *(unsigned int*)0x{0}=0x{1}", address.ToString("X"), value.ToString("X"));

                Thread.Sleep(100);
                GetRegisters();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Turns on register mode, sends "info reg $name" and gives the reply 100 ms to be parsed
        /// before reading the cached value. The value stays -1 when the name is unknown or there is
        /// no connection.
        /// </summary>
        public bool GetRegister(string reg, out int value)
        {
            value = -1;
            if (HasConnected && Registers.ContainsKey(reg))
            {
                ReceiveData = true;
                GDB.StandardInput.WriteLine("info reg ${0}", reg);

                Thread.Sleep(100);
                ReceiveData = false;
                value = Registers[reg];

                return true;
            }

            return false;
        }

        /// <summary>
        /// Keeps register mode on for about 700 ms while GDB prints the full listing, and then
        /// prints gp on its own.
        /// </summary>
        public bool GetRegisters()
        {
            if (HasConnected)
            {
                ReceiveData = true;

                GDB.StandardInput.WriteLine("info reg");
                Thread.Sleep(600);
                GDB.StandardInput.WriteLine("info reg $gp");

                Thread.Sleep(100);
                ReceiveData = false;
            }

            return HasConnected;
        }

        /// <summary>
        /// The reply is handled asynchronously: the header row clears BreakPoints and each later
        /// line containing "breakpoint" is added. The 500 ms wait gives those lines time to arrive.
        /// </summary>
        public void GetBreakPoints()
        {
            if (HasConnected)
            {
                GDB.StandardInput.WriteLine("info b");
                Thread.Sleep(500);
            }
        }
        #endregion

        #region Helper
        private void CloseProcess()
        {
            foreach (var proc in Process.GetProcessesByName(EXE_BASH))
            {
                proc.Kill();
            }
        }

        /// <summary>
        /// Lines that CreateBreakPointInfo rejects with an exception are skipped.
        /// </summary>
        private void ReadBreakPointInfo(string str)
        {
            try
            {
                BreakPoints.Add(BreakPointInfo.CreateBreakPointInfo(str));
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// PATH is prefixed with the shell, utils and ICE directories, and HOME is the toolchain
        /// directory. The last command connects to local port 1234, the port the shell passed to
        /// iceman.
        /// </summary>
        private void CreateGDB()
        {
            HasGDBConnected = false;

            GDB = new Process();
            GDB.EnableRaisingEvents = true;
            GDB.StartInfo.CreateNoWindow = true;
            GDB.StartInfo.UseShellExecute = false;
            GDB.StartInfo.RedirectStandardInput = true;
            GDB.StartInfo.RedirectStandardOutput = true;
            GDB.StartInfo.RedirectStandardError = true;

            GDB.StartInfo.EnvironmentVariables["PATH"] = string.Format("{0};{1};{2};{3};", loc.CygwinPath, loc.UtilsPath, loc.IcePath, GDB.StartInfo.EnvironmentVariables["PATH"]);
            GDB.StartInfo.EnvironmentVariables["CYGPATH"] = "cygpath";
            GDB.StartInfo.EnvironmentVariables["HOME"] = loc.ToolChainPath;
            GDB.StartInfo.EnvironmentVariables["SHELL"] = "/bin/bash";

            GDB.StartInfo.FileName = Path.Combine(loc.ToolChainPath, EXE_NDS32LE_ELF_GDB + ".exe");

            GDB.ErrorDataReceived += GDB_ErrorDataReceived;
            GDB.OutputDataReceived += GDB_OutputDataReceived;
            GDB.Exited += GDB_Exited;

            GDB.Start();
            // Asynchronous reads can only begin after Start. Their events run on other threads and
            // share the flags with the thread that is waiting.
            GDB.BeginOutputReadLine();
            GDB.BeginErrorReadLine();

            Thread.Sleep(100);
            GDB.StandardInput.WriteLine("target remote :1234");
        }

        /// <summary>
        /// Marks GDB as disconnected and detaches the handlers so the exited process raises no
        /// further events.
        /// </summary>
        void GDB_Exited(object sender, EventArgs e)
        {
            HasGDBConnected = false;

            GDB.CancelOutputRead();
            GDB.CancelErrorRead();

            GDB.OutputDataReceived -= GDB_OutputDataReceived;
            GDB.ErrorDataReceived -= GDB_ErrorDataReceived;
            GDB.Exited -= GDB_Exited;
        }

        void GDB_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            bool IsEmpty = string.IsNullOrWhiteSpace(e.Data);
        }

        /// <summary>
        /// The order of the checks matters: register mode comes first, then stop-location
        /// collection, then text markers. After the SIGINT line, lines are appended to Data until
        /// one contains " at " or "??". At that point ReceiveInfo becomes false, which parses the
        /// collected text.
        /// </summary>
        void GDB_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(e.Data))
            {
                if (ReceiveData)
                {
                    Registers.Parse(e.Data);
                }
                else if (CurrentLocation.ReceiveInfo)
                {
                    CurrentLocation.Data += e.Data;
                    CurrentLocation.ReceiveInfo =
                        !e.Data.Contains(" at ") && !e.Data.Contains("??");
                }
                else if (e.Data.Contains("Program received signal SIGINT, Interrupt"))
                {
                    CurrentLocation.ReceiveInfo = true;
                }
                else if (e.Data.Contains("debugging using"))
                {
                    HasGDBConnected = true;
                }
                else if (e.Data.Contains("change the file") || e.Data.Contains("Load new symbol"))
                {
                    // Answers yes to GDB's confirmation questions when a new file or new symbols
                    // are loaded.
                    GDB.StandardInput.WriteLine("y");
                }
                else if (e.Data.Contains("Num") && e.Data.Contains("Type") && e.Data.Contains("Disp") && e.Data.Contains("Enb") && e.Data.Contains("Address"))
                {
                    BreakPoints.Clear();
                }
                else if (e.Data.Contains("Reading symbols from"))
                {
                    Success = true;
                }
                else if (e.Data.Contains("breakpoint"))
                    ReadBreakPointInfo(e.Data);
                else if (e.Data.Contains("Start address"))
                    Success = true;
            }
        }

        /// <summary>
        /// Starts bash in the ICE directory and runs iceman on port 1234. When iceman prints "ready
        /// to use", its output handler sets HasICEManConnected.
        /// </summary>
        private void CreateBash()
        {
            HasICEManConnected = false;

            Bash = new Process();
            Bash.EnableRaisingEvents = true;
            Bash.StartInfo.CreateNoWindow = true;
            Bash.StartInfo.UseShellExecute = false;
            Bash.StartInfo.RedirectStandardInput = true;
            Bash.StartInfo.RedirectStandardOutput = true;
            Bash.StartInfo.RedirectStandardError = true;

            Bash.StartInfo.EnvironmentVariables["PATH"] = string.Format("{0};{1};{2};", loc.CygwinPath, loc.IcePath, Bash.StartInfo.EnvironmentVariables["PATH"]);
            Bash.StartInfo.EnvironmentVariables["CYGPATH"] = "cygpath";
            Bash.StartInfo.EnvironmentVariables["HOME"] = loc.IcePath;
            Bash.StartInfo.EnvironmentVariables["SHELL"] = "/bin/bash";

            Bash.StartInfo.WorkingDirectory = loc.IcePath;
            Bash.StartInfo.FileName = Path.Combine(loc.CygwinPath, EXE_BASH + ".exe");
            Bash.OutputDataReceived += Bash_OutputDataReceived;
            Bash.ErrorDataReceived += Bash_ErrorDataReceived;
            Bash.Exited += Bash_Exited;

            Bash.Start();

            Bash.BeginOutputReadLine();
            Bash.BeginErrorReadLine();

            Thread.Sleep(100);
            Bash.StandardInput.WriteLine("iceman -p 1234");
        }

        /// <summary>
        /// When the shell exits, GDB is killed, and after 200 ms so are all ICEman processes. The
        /// handlers are then detached.
        /// </summary>
        void Bash_Exited(object sender, EventArgs e)
        {
            CloseGDB();

            Thread.Sleep(200);
            CloseICEMan();

            HasICEManConnected = false;

            Bash.CancelOutputRead();
            Bash.CancelErrorRead();

            Bash.OutputDataReceived -= Bash_OutputDataReceived;
            Bash.ErrorDataReceived -= Bash_ErrorDataReceived;
            Bash.Exited -= Bash_Exited;
        }

        void Bash_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            bool IsEmpty = string.IsNullOrWhiteSpace(e.Data);
        }

        void Bash_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(e.Data))
            {
                if (e.Data.Contains("ready to use"))
                {
                    HasICEManConnected = true;
                }
            }
        }

        /// <summary>
        /// The condition is checked before each 500 ms sleep, so Sleep(30, c) waits at most about
        /// 15 s. With a null condition it always sleeps the full count.
        /// </summary>
        void Sleep(int count, ConditionEventHandle condition = null)
        {
            for (var i = 0; i < count; i++)
            {
                if (condition != null && condition()) break;

                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Also true once the shell has exited, so the wait ends early on failure and the caller
        /// checks HasICEManConnected afterwards.
        /// </summary>
        private bool CheckICEConnected()
        {
            return (HasICEManConnected || Bash.HasExited);
        }

        private bool CheckGDBConnected()
        {
            return (HasGDBConnected || GDB.HasExited);
        }

        private bool CheckSuccess()
        {
            return Success;
        }

        private void CloseGDB()
        {
            if (GDB != null && !GDB.HasExited) GDB.Kill();
        }

        /// <summary>
        /// Kills every process named ICEman, not only ones started by this wrapper.
        /// </summary>
        private void CloseICEMan()
        {
            foreach (var proc in Process.GetProcessesByName(EXE_ICEMAN))
            {
                proc.Kill();
            }
        }

        /// <summary>
        /// The null checks on GDB and Bash let this run even if CreateConnected was never called.
        /// </summary>
        public void Dispose()
        {
            CloseGDB();

            Thread.Sleep(200);
            CloseICEMan();
            if (Bash != null && !Bash.HasExited) Bash.Kill();
        }
        #endregion


        /// <summary>
        /// Process names without an extension, as matched by GetProcessesByName; ".exe" is appended
        /// only when a process is started.
        /// </summary>
        public const string EXE_BASH = "Bash";
        public const string EXE_ICEMAN = "ICEman";
        public const string EXE_NDS32LE_ELF_GDB = "nds32le-elf-gdb";
    }
}
