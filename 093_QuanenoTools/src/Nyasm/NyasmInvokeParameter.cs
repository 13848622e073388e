/*
 * Builds the command-line options for the nyasm assembler from the properties set on this object,
 * and routes the assembler's console output back to callers as events. For tool versions 1.80 and
 * later, GetCmdParam returns the option string followed by one /t= switch per ExtraDefinition
 * entry. Older versions get an empty string there; instead, PreExecute writes the same options
 * into an .arg file next to the executable. Each standard-output line goes to NyasmConsoleParser,
 * which calls back through ConsoleMsgHandler to raise ErrorOrWarning or ProgressChange.
 * GetOptionString appends most switches only when the tool's version, and sometimes its build
 * number, is high enough to accept them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Quaneno.Core;

namespace Quaneno.Tools.Nyasm
{
    public sealed class NyasmInvokeParameter : AbstractInvokeParameter
    {
        /// <summary>
        /// Warning numbers become /w-no= switches, but only for tool version 2.18 or later with
        /// build number at least 190123.
        /// </summary>
        private readonly List<int> disableWarning = new List<int>();

        private readonly List<string> includeSearchPath = new List<string>();
        private readonly List<string> licenseLibraryPath = new List<string>();
        private readonly NyasmConsoleParser _consoleParser;
        /// <summary>
        /// Name/value pairs become /i=name:value switches, but only for tool version 2.20 or later.
        /// </summary>
        private readonly List<KeyValuePair<string, int>> preDefineSymbol = new List<KeyValuePair<string, int>>();

        public event EventHandler<NyasmConsoleError> ErrorOrWarning;
        public event EventHandler<NyasmConsoleProgress> ProgressChange;

        /// <summary>
        /// When toolName is null, the host name comes from the entry assembly's
        /// QuanenoProductNameAttribute, and the constructor throws if that attribute is missing.
        /// Defaults: dialog shown, HTML generated, program checksum on, code checksum off.
        /// </summary>
        public NyasmInvokeParameter(string sourceFileName, string tagName, string toolName = null)
        {
            if (toolName == null)
                toolName = AutoGetHostToolName();

            EntryFileName = sourceFileName;
            ClientName = tagName; // eg. ny300xp
            ApplicationName = toolName; //eg.checkerp4

            // The handler holds a reference back to this instance, so parser callbacks raise this
            // object's events.
            _consoleParser = new NyasmConsoleParser(new NyasmInvokeParameter.ConsoleMsgHandler(this));
            ExtraDefinition = new Dictionary<string, string>();

            // -1 is the "no IC chosen" marker: GetOptionString leaves out the /p= switch while
            // IcBody holds it.
            IcBody = (MaskRomId)(-1);

            ShowDialog = true;
            GenerateHtml = true;
            ProgramChecksum = true;
            CodeChecksum = false;
        }

        public string ApplicationName { get; set; }
        public string ClientName { get; set; }
        public bool CodeChecksum { get; set; }
        public string ConfigBlockFileName { get; set; }
        public bool ConfigBlockPredefine { get; set; }
        public int DebugInfoFormat { get; set; }
        public List<int> DisableWarning => disableWarning;
        public string EntryFileName { get; set; }
        public string ExternChunkFile { get; set; }

        public Dictionary<string, string> ExtraDefinition { get; }
        /// <summary>
        /// 控制 ICE MCU 有無 Enable Nyasm 內的 "Output HTML" 選項.
        /// ICE MCU 希望能由 Nyasm 最後 Export 產生 HTML檔時, 
        /// 能y控制這個選項, 且由 IC 決定.
        /// </summary>
        public bool GenerateHtml { get; set; }
        public MaskRomId IcBody { get; set; }

        public List<string> IncludeSearchPath => includeSearchPath;
        public string Language { get; set; }
        public List<string> LicenseLibraryPath => licenseLibraryPath;
        public int MaxRomSizeInWord { get; set; }
        public bool NY5D_CodeSizeOptimization { get; set; }
        public string OutBinFileName { get; set; }
        public bool OutputRiff { get; set; }
        public bool PackageTestMode { get; set; }
        public List<KeyValuePair<string, int>> PreDefineSymbol => preDefineSymbol;
        public bool ProgramChecksum { get; set; }
        public bool ShowDialog { get; set; }
        public string T9XFileName { get; set; }
        
        [Obsolete("2024-12-03 開會討論, 決議不再插 NOP。這個欄位已經沒有效果，以後可能會刪除。見此訊息速速移除!")]
        public int NY8OsccrNOP { get; set; }

        /// <summary>
        /// Produces the .arg file lines: first the whole option string, then one "Key=Value" line
        /// per ExtraDefinition entry, and always "Quick Terminate" as the last line.
        /// </summary>
        internal string[] GetAssemblerArgFileContent(IToolInfo appInfo)
        {
            var result = new List<string>
            {
                GetOptionString(appInfo.Version)
            };

            result.AddRange(GetExtDef_file_format());

            return result.ToArray();
        }

        /// <summary>
        /// Returns null when ClientName is empty or fails NyasmClientNameValidator, so no usable
        /// parameters are produced. Below 1.80 it returns an empty string because those versions
        /// read the .arg file that PreExecute writes.
        /// </summary>
        internal override string GetCmdParam(ToolId id, ProductVersion version)
        {
            if (string.IsNullOrEmpty(ClientName))
                return null;

            if (!NyasmClientNameValidator.Validate(ClientName))
                return null;

            // Example: version 1.79 gives "". Version 1.80 with ExtraDefinition {A=1} gives the
            // options plus " /t=A:1 ".
            if (version.CompareTo(1, 80) >= 0)
            {
                return GetOptionString(version) + " " + GetExtDefCommandArg();
            }
            else
                return "";
        }

        internal override bool IsSupport(ToolId id)
        {
            if (id == ToolId.nyasm)
                return true;
            else
                return false;
        }

        internal override void PostExecute(IToolInfo toolInfo)
        {
        }

        /// <summary>
        /// Only versions below 1.80 need the file. Its path is the executable path with the
        /// extension swapped, e.g. nyasm.exe becomes nyasm.arg in the same folder. It is written in
        /// the system's default ANSI encoding.
        /// </summary>
        internal override void PreExecute(IToolInfo toolInfo)
        {
            if (toolInfo.Version.CompareTo(1, 80) >= 0)
                return;

            string exeName = toolInfo.ExecutableName;
            string argFileName = Path.ChangeExtension(exeName, ".arg");
            File.WriteAllLines(argFileName, GetAssemblerArgFileContent(toolInfo), Encoding.Default);
        }

        internal override void StdErr(Process proc, string lineText)
        {
            // no used;
        }

        internal override void StdOut(Process proc, string lineText)
        {
            // Null lines are dropped before parsing.
            if (lineText == null)
                return;

            _consoleParser.Parse(lineText);
        }

        private string AutoGetHostToolName()
        {
            // Takes the first QuanenoProductNameAttribute on the entry assembly. It throws
            // ArgumentException when there is none, and a plain Exception when the first one is
            // not of that type.
            object[] o = System.Reflection.Assembly.GetEntryAssembly().GetCustomAttributes(typeof(QuanenoProductNameAttribute), true);
            if (o == null || o.Length == 0)
                throw new System.ArgumentException(
                    "Quaneno.Applications.ToolInfoManager: QuanenoProductNameAttribute not set!");

            QuanenoProductNameAttribute pn = o[0] as QuanenoProductNameAttribute;
            if (pn == null)
                throw new Exception("not QuanenoProductNameAttribute");
            return pn.ProductName;
        }

        private string BoolToStr(bool value)
        {
            return value ? "true" : "false";
        }

        private IEnumerable<string> GetExtDef_file_format()
        {
            var result = new List<string>();
            // ExtraDefinition order is the dictionary's enumeration order; the terminator line is
            // appended after all pairs.
            result.AddRange(ExtraDefinition.Select(kvp => kvp.Key + "=" + kvp.Value));
            result.Add("Quick Terminate");
            return result;
        }

        private string GetExtDefCommandArg()
        {
            var result = new StringBuilder();
            foreach (var kvp in ExtraDefinition)
            {
                // Each pair ends with a trailing space, e.g. {X=5} gives "/t=X:5 ". An empty
                // dictionary gives "".
                result.AppendFormat("/t={0}:{1} ", kvp.Key, kvp.Value);
            }
            return result.ToString();
        }

        /// <summary>
        /// Builds the option string in a fixed order: the base switches, then the version-gated
        /// extras. Each optional switch carries its own leading space, so switches that are left
        /// out leave no gap.
        /// </summary>
        private string GetOptionString(ProductVersion version)
        {
            string cfgFile = ConfigBlockFileName;
            string nocfgblk = " /nocfgblk";
            // Without an explicit config block file, the entry file's name with a .cb extension is
            // tried, e.g. main.asm gives main.cb. If that file does not exist, /nocfgblk is sent
            // instead of /f=.
            if (string.IsNullOrEmpty(cfgFile))
                cfgFile = Path.ChangeExtension(EntryFileName, ".cb");

            if (File.Exists(cfgFile))
            {
                nocfgblk = " /f=\"" + cfgFile + "\"";
            }

            string cpuTypeName = string.Empty;

            if (IcBody != (MaskRomId)(-1))
                cpuTypeName = string.Format(" /p={0}", IcBody);

            string binFile = string.Empty;

            if (!string.IsNullOrEmpty(OutBinFileName))
                binFile = " /b=\"" + OutBinFileName + "\"";

            string apName = " /host=" + ApplicationName;

            // The same attribute lookup as the constructor's fallback. If the attribute is the
            // wrong type, apName stays " /host=" with nothing after it.
            if (string.IsNullOrEmpty(ApplicationName))
            {
                object[] o = System.Reflection.Assembly.GetEntryAssembly().GetCustomAttributes(typeof(QuanenoProductNameAttribute), true);
                if (o.Length == 0)
                    throw new System.ArgumentException(
                        "Quaneno.Applications.ToolInfoManager: QuanenoProductNameAttribute not set!");

                QuanenoProductNameAttribute pn = o[0] as QuanenoProductNameAttribute;
                if (pn != null)
                    apName = " /host=" + pn.ProductName;
            }

            string tName = string.Empty;
            // No leading space here, because the literal before tName in the final Append already
            // ends with a space.
            if (!string.IsNullOrEmpty(ClientName))
                tName = "/tool=\"" + ClientName + "\"";

            string hide = string.Empty;
            if (!ShowDialog)
                hide = " /hide";

            string binFmtComma = string.Empty;
            string nohtml = string.Empty;
            string binchunk = string.Empty;
            string t9x = string.Empty;

            // Output format, HTML suppression and extern chunk switches exist only from version
            // 1.90.
            if (version.CompareTo(1, 90) >= 0)
            {
                if (OutputRiff)
                    binFmtComma = " /bin=riff";
                if (!GenerateHtml)
                    nohtml = " /nohtml";
                if (!string.IsNullOrEmpty(ExternChunkFile))
                    binchunk = " /binchunk=\"" + ExternChunkFile + "\"";
            }

            // The T9X file reuses the /f= switch, so it can appear after a config block's /f=.
            if (version.CompareTo(1, 91) >= 0)
            {
                if (!string.IsNullOrEmpty(T9XFileName))
                    t9x = " /f=\"" + T9XFileName + "\"";
            }

            var sb = new StringBuilder();
            sb.Append(" /o=\"" + EntryFileName + "\" " + tName + " /unlockrsvmem " + apName + " /bypass" + nocfgblk +
                      cpuTypeName + " " + hide);
            sb.Append(binFmtComma);
            sb.Append(nohtml);
            sb.Append(binchunk);
            sb.Append(t9x);
            sb.Append(binFile);

            // License library paths are added for every version, one /lib-file= switch each.
            foreach (string path in LicenseLibraryPath)
            {
                sb.AppendFormat(" /lib-file=\"{0}\"", path);
            }

            // Only values that differ from the tool's defaults are sent: /codechecksum=true when
            // CodeChecksum is set, and /progchecksum=false when ProgramChecksum is cleared.
            if (version.CompareTo(1, 93) >= 0)
            {
                if (CodeChecksum)
                    sb.Append(" /codechecksum=" + BoolToStr(CodeChecksum));
                if (!ProgramChecksum)
                    sb.Append(" /progchecksum=" + BoolToStr(ProgramChecksum));
            }

            if (version.CompareTo(2, 4) >= 0)
            {
                foreach (string path in IncludeSearchPath)
                {
                    sb.AppendFormat(" /incdir=\"{0}\"", path);
                }
            }

            // The version and the build number must both pass. For example, version 2.16 with
            // build 180918 omits /pkgtstmd.
            if (PackageTestMode && version.CompareTo(2, 16) >= 0 && version.BuildNumber >= 180919)
            {
                sb.Append(" /pkgtstmd");
            }
            if (DebugInfoFormat > 0 && version.CompareTo(2, 18) >= 0 && version.BuildNumber >= 181224)
            {
                sb.Append(" /dbgfmt=" + DebugInfoFormat);
            }

            // These warning switches are gated on version and build number only, so an empty
            // DisableWarning list adds nothing.
            if (version.CompareTo(2, 18) >= 0 && version.BuildNumber >= 190123)
            {
                foreach (int index in DisableWarning)
                {
                    sb.Append(" /w-no=" + index);
                }
            }

            if (version.CompareTo(2, 20) >= 0)
            {
                foreach (var value in preDefineSymbol)
                {
                    sb.AppendFormat(" /i={0}:{1}", value.Key, value.Value);
                }
            }

            if (version.CompareTo(2, 24) >= 0 && version.BuildNumber >= 200205)
            {
                if (!string.IsNullOrEmpty(Language))
                {
                    // The language code is sent in lower case, e.g. "EN" becomes /lang=en.
                    sb.Append(" /lang=" + Language.ToLower());
                }
            }

            if (NY5D_CodeSizeOptimization && version.CompareTo(2, 27) >= 0 && version.BuildNumber >= 200917)
            {
                sb.Append(" /mpg-5d");
            }
            
            // A zero or negative MaxRomSizeInWord leaves out /romsize.
            if (MaxRomSizeInWord > 0 && version.CompareTo(2, 34) >= 0)
            {
                sb.AppendFormat(" /romsize={0}", MaxRomSizeInWord);
            }

            if (ConfigBlockPredefine && version.CompareTo(2, 36) >= 0)
            {
                sb.Append(" /cb-def");
            }

            return sb.ToString();
        }

        private void OnErrorOrWarning(NyasmConsoleError e)
        {
            // With no subscribers, the event is null and the message is dropped.
            ErrorOrWarning?.Invoke(this, e);
        }

        private void OnProgressChange(NyasmConsoleProgress e)
        {
            ProgressChange?.Invoke(this, e);
        }

        /// <summary>
        /// Adapter that hands the console parser the two callback interfaces without making them
        /// public members of the outer class. Messages are forwarded to the owner's event raisers.
        /// </summary>
        private class ConsoleMsgHandler : INyasmConsoleMessageHandler, IProgressHandler
        {
            private readonly NyasmInvokeParameter me;

            public ConsoleMsgHandler(NyasmInvokeParameter me)
            {
                this.me = me;
            }

            public void ErrorMessage(NyasmConsoleError msg)
            {
                me.OnErrorOrWarning(msg);
            }

            public void ProgressChange(int progress)
            {
                // Wraps the integer progress into a NyasmConsoleProgress before raising
                // ProgressChange.
                me.OnProgressChange(new NyasmConsoleProgress(progress));
            }

            /// <summary>
            /// The overload that takes a user state does nothing, so only the single-argument form
            /// reaches subscribers.
            /// </summary>
            public void ProgressChange(int progress, object userState)
            {
            }
        }
    }
}
