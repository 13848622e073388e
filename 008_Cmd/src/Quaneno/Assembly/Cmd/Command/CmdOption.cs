/*
 * Describes one command-line option and how options are ordered: CmdOption holds the names, the
 * argument kind, the help text and the command to run, and CmdOptionCompare puts options that have
 * a one-letter name first, ordered by that letter, then the rest by long name.
 */
using System;
using System.ComponentModel;
using Quaneno.CommandLine;
using Quaneno.Util;

namespace Quaneno.Assembly.Cmd.Command
{
    internal class CmdOption : ICmdOption
    {
        public string LongName { get; set; }
        public char ShortName { get; set; }
        public ArgType ArgType;
        public string Description { get; set; }
        public string ArgTypeDescription => ArgType.GetDescription();

        public IClCommand Cmd { get; set; }

        public bool HasShortName => ShortName != '-';

        public CmdOption()
        {
            ShortName = '-';
        }
    }


    internal class CmdOptionCompare : System.Collections.Generic.IComparer<ICmdOption>
    {
        public int Compare(ICmdOption x, ICmdOption y)
        {
            if (x.HasShortName && y.HasShortName)
            {
                // Subtracting the chars gives the difference of their codes, e.g. 'e' minus 'o' is
                // -10, so -e sorts before -o.
                return x.ShortName - y.ShortName;
            }
            if (x.HasShortName)
            {
                return -1;
            }
            if (y.HasShortName)
            {
                return 1;
            }
            return string.Compare(x.LongName, y.LongName, StringComparison.Ordinal);
        }
    }
}
