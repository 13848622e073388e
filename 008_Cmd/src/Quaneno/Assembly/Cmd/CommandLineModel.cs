/*
 * Holds every command-line setting for one assembler run. A reader fills the attributed fields
 * from the arguments, a later step fills the derived fields, and the runner reads the whole
 * object. The fields without an option attribute (the symbol dictionary, the integer warning list
 * and the chip body ID) stay empty or at their default until the utility step converts the raw
 * values into them. Any argument that is not an option goes through the default-option hook, which
 * keeps only the first one as the input file.
 */
using System.Collections.Generic;
using System.Linq;

using Quaneno.Core.Getopt;

namespace Quaneno.Assembly.Cmd {
    class CommandLineModel : ICLIModelSupportDefaultOption
    {
        /// <summary>
        /// Called for each non-option argument. The first one becomes the input file and returns
        /// true; any later one returns false. For example, "a.asm b.asm" keeps a.asm and rejects
        /// b.asm.
        /// </summary>
        public bool AddDefaultOption(string value)
        {
            if (InputFileName == null)
            {
                InputFileName = value;
                return true;
            }
            return false;
        }

        [CmdArg("--debug-info")]
        [CmdArg("-g")]
        [CmdHelp("generate debug information. (default disable)")]
        public bool DebugInfo = false;

        /// <summary>
        /// A value above zero turns DebugInfo on during the dependent-data step and is copied to
        /// the assembler config. Zero or below leaves the config's own default.
        /// </summary>
        [CmdArg("--dbgfmt", "VALUE")]
        [CmdHelp("set debug info format version.\r\n"
                + "1: basic (default)\r\n"
                + "2: with macro expanding information\r\n"
                + "set this option > 0 will enable -g automatically")]
        public int DebugInfoFormat = 0;

        [CmdArg("--human-read-error")]
        [CmdHelp("use human readable error message. (default disable)\r\n"
               + "enable: use plain text\r\n"
               + "disable: use JSON format")]
        public bool HumanError = false;

        /// <summary>
        /// Raw KEY=VALUE strings, one per -D. They are parsed later into DefineSymbol, where a
        /// repeated key keeps the last value.
        /// </summary>
        [CmdArg("-D", "KEY=VALUE")]
        [CmdHelp("set external definition.\r\n"
               + "example: -D ARG1=1")]
        public readonly List<string> DefinedSymbolStr = new List<string>();
        public readonly Dictionary<string, int> DefineSymbol = new Dictionary<string, int>();

        [CmdArg("--w-no", "ERR_CODE")]
        [CmdHelp("disable specify warning message by error code (integer).")]
        public readonly List<string> DisableWarning = new List<string>();
        public readonly List<int> DisableWarningInt = new List<int>();

        [CmdArg("-I", "PATH")]
        [CmdHelp("add include search path.")]
        public readonly List<string> IncludePath = new List<string>();

        [CmdArg("--client", "NAME")]
        [CmdHelp("set client name.")]
        public string ClientName = "";

        [CmdArg("--host", "NAME")]
        [CmdHelp("set host tool name.")]
        public string HostTool = "";

        [CmdArg("--icbody", "ICBODY")]
        [CmdArg("-p", "ICBODY")]
        [CmdHelp("set icbody from command line.\r\n"
               + "this option can set in assembly source code.")]
        public string IcBodyStr;
        /// <summary>
        /// Stays Invalid unless a chip body string was given and resolved.
        /// </summary>
        public Quaneno.Core.MaskRomId Icbody = Quaneno.Core.MaskRomId.Invalid;

        public string InputFileName = null;

        [CmdArg("--macroerr")]
        [CmdHelp("show error message with macro stack. (default disable)")]
        public bool MacroError = false;

        /// <summary>
        /// -1 means unlimited. The message loop decrements this once per message and stops only
        /// when the old value is exactly zero, so a negative start never reaches zero.
        /// </summary>
        [CmdArg("--maxerr", "VALUE")]
        [CmdArg("-e", "VALUE")]
        [CmdHelp("max error count. (default unlimited)")]
        public int MaxErr = -1;

        [CmdArg("-o", "FILE")]
        [CmdHelp("set output file name.")]
        public string OutputFileName;

        [CmdArg("-l")]
        [CmdHelp("generate list file (default disable)")]
        public bool OutputList = false;

        /// <summary>
        /// Giving a name here also turns OutputList on.
        /// </summary>
        [CmdArg("--list")]
        [CmdHelp("generate list file at specific file name")]
        public string OutputListFileName = null;

        [CmdArg("--dep")]
        [CmdHelp("output a rule suitable for make describing the\r\n"
                + "dependencies of the main source file. the default file\r\n"
                + "name is *.d, this behavior can be change by\r\n"
                + "`--dep-file <file>` .")]
        public bool OutputMakefileDependency = false;

        /// <summary>
        /// Setting this also turns OutputMakefileDependency on.
        /// </summary>
        [CmdArg("--dep-file")]
        [CmdHelp("change the file name of dependency output.\r\n"
                + "this option will implies --dep.")]
        public string OutputMakefileDependencyName = null;

        [CmdArg("--signature-request")]
        [CmdHelp("write signature-request.txt")]
        public bool SignatureRequest = false;

        [CmdArg("--signature-accept")]
        [CmdHelp("sign the request")]
        public string SignatureRequestAccept = null;

        [CmdArg("--upgrade-engineer-config")]
        [CmdHelp("upgrade NYASM.cfg to nyasm-engineering.xml")]
        public bool UpgradeDebugConfig = false;

        [CmdArg("--help")]
        [CmdArg("-h")]
        [CmdHelp("print this help message.")]
        public bool ShowHelp = false;

        [CmdArg("--version")]
        [CmdArg("-v")]
        [CmdHelp("show tool version")]
        public bool ShowVersion = false;

        /// <summary>
        /// Checked case-insensitively against three culture names; any other value fails the run.
        /// </summary>
        [CmdArg("--lang")]
        [CmdHelp("specify error message language.\r\n" + "available setting are: en-us, zh-tw, zh-cn. default: en-us")]
        public string Language = "en-us";
    }
}
