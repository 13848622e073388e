/*
 * Models one command-line option: its long and short names, help text, the kind of argument it
 * expects and the command to run when it matches. The argument kind also supplies the placeholder
 * text shown in help.
 */
using System.ComponentModel;
using Quaneno.CommandLine;
using Quaneno.Util;

namespace Quaneno.Assembly.ResourceConverter.Command
{
    internal class CmdOption:ICmdOption
    {
        public string LongName { get; set; }
        public char ShortName { get; set; }
        public string Description { get; set; }
        public string ArgTypeDescription
        {
            get
            {
                return ArgType.GetDescription();
            }
        }

        public IClCommand Cmd { get; set; }
        public bool HasShortName
        {
            get
            {
                // A short name of '-' means the option has none. The constructor sets that
                // default, so options given only a LongName report false.
                return ShortName != '-';
            }
        }
        public ArgType ArgType;

        public CmdOption()
        {
            ShortName = '-';
        }
    }

    /// <summary>
    /// Each kind carries a Description attribute with its help placeholder; NoArg's is empty.
    /// </summary>
    internal enum ArgType
    {
        [Description("")]
        NoArg,
        [Description("FILE")]
        File,
        [Description("PATH")]
        Path,
        [Description("CLIENT")]
        Client,
        [Description("HOST")]
        HostTool,
        [Description("ICBODY")]
        Icbody,
        [Description("LABEL")]
        Label,
    }
}
