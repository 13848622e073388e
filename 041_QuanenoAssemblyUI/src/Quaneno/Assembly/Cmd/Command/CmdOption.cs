/*
 * Describes one command-line option: its names, argument kind, help text and the command to run.
 * ShortName defaults to '-', which HasShortName treats as having no short name.
 */
using Quaneno.CommandLine;
using Quaneno.Util;

namespace Quaneno.Assembly.Cmd.Command
{
    internal class CmdOption : ICmdOption
    {
        public string LongName { get; set; }
        public char ShortName  { get; set; }
        public ArgType ArgType;
        public string Description { get; set; }
        public string ArgTypeDescription
        {
            get { return ArgType.GetDescription(); }
        }

        public IClCommand Cmd { get; set; }
        public bool HasShortName
        {
            get { return ShortName != '-'; }
        }
        public CmdOption()
        {
            ShortName = '-';
        }
    }
}
