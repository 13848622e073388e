/*
 * Holds the parsed command line. CommandLineReader fills the attributed fields from options, and
 * AddDefaultOption receives bare arguments, taking the first one as the input file.
 * CommandLineUtil later fills in OutputFile and Icbody from these values before conversion.
 */
using Quaneno.Core;
using Quaneno.Core.Getopt;

namespace Quaneno.Assembly.ResourceConverter
{
    /// <summary>
    /// 命令行输入+选项的数据结构
    /// </summary>
    internal class CommandLineModel : ICLIModelSupportDefaultOption
    {
        /// <summary>
        /// 输入文件名.
        /// </summary>
        public string InputFileName;

        [CmdHelp("set icbody.")]
        [CmdArg("-p", "ICBODY")]
        [CmdArg("--icbody", "ICBODY")]
        public string IcBodyStr;
        /// <summary>
        /// Stays UNKNOWN until SetIcBody resolves IcBodyStr, so read it only after SetDepandentData
        /// has returned true.
        /// </summary>
        public MaskRomId Icbody = MaskRomId.UNKNOWN;

        [CmdHelp("set client name.")]
        [CmdArg("--client", "NAME")]
        public string ClientName;

        [CmdHelp("set host tool name.")]
        [CmdArg("--host", "NAME")]
        public string HostTool;

        [CmdHelp("assign a label for resource.")]
        [CmdArg("-l", "NAME")]
        [CmdArg("--lable", "NAME")]
        public string Label;

        /// <summary>
        /// Help and version flags are checked in Main before any required option is validated, so
        /// either works on its own.
        /// </summary>
        [CmdHelp("print this help message.")]
        [CmdArg("-h")]
        [CmdArg("--help")]
        public bool ShowHelp;

        [CmdHelp("show tool version")]
        [CmdArg("-v")]
        [CmdArg("--version")]
        public bool ShowVersion;

        [CmdHelp("set output filename as FILE")]
        [CmdArg("-o", "FILE")]
        public string OutputFile;

        #region IClModelSupportDefaultOption 成员

        /// <summary>
        /// Only the first bare argument is accepted. Any later one returns false, and InputFileName
        /// keeps the first value.
        /// </summary>
        public bool AddDefaultOption(string value)
        {
            if (InputFileName == null) {
                InputFileName = value;
                return true;
            }
            return false;
        }
        #endregion
    }
}
