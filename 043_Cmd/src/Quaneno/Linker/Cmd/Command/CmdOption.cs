/*
 * Describes one linker command-line option: long and short names, help text, the handler it runs
 * and its argument kind. A '-' short name means no short form, and ArgType defaults to NoArg.
 */
using Quaneno.Util;
using Quaneno.CommandLine;

namespace Quaneno.Linker.Cmd.Command
{
    class CmdOption : ICmdOption
    {
        /// <summary>
        /// Sentinel kept in ShortName when an option has no short form; HasShortName tests against
        /// it.
        /// </summary>
        private const char NONE_CHAR = '-';

        public string LongName
        {
            get; set;
        }

        public char ShortName
        {
            get; set;
        }

        public CmdOption()
        {
            ShortName = NONE_CHAR;
        }

        public string Description
        {
            get; set;
        }

        public string ArgTypeDescription
        {
            // Computed from ArgType on each read, so it follows later changes to ArgType.
            get { return ArgType.GetDescription(); }
        }


        public IClCommand Cmd
        {
            get; set;
        }

        public ArgType ArgType;

        public bool HasShortName
        {
            get { return ShortName != NONE_CHAR; }
        }
    }


    internal enum ArgType
    {
        [System.ComponentModel.Description("")]
        NoArg = 0,
        [System.ComponentModel.Description("FILE")]
        File = 1,
        [System.ComponentModel.Description("PATH")]
        Path = 2,
        [System.ComponentModel.Description("SYM=VALUE")]
        Definition = 3,
        [System.ComponentModel.Description("CLIENT")]
        Client = 4,
        [System.ComponentModel.Description("HOST")]
        HostTool = 5,
        [System.ComponentModel.Description("ICBODY")]
        Icbody = 6
    }
}
