/*
 * Puts options with a short name first, ordered by character code, then the rest by ordinal long
 * name.
 */
using System.Collections.Generic;
using Quaneno.CommandLine;

namespace Quaneno.Linker.Cmd.Command
{
    class CmdOptionCompare : System.Collections.Generic.IComparer<ICmdOption>
    {
        public int Compare(ICmdOption x, ICmdOption y)
        {
            if(x.HasShortName && y.HasShortName)
                return x.ShortName - y.ShortName;
            if(x.HasShortName)
                return -1;
            if(y.HasShortName)
                return 1;
            return string.Compare(x.LongName, y.LongName, System.StringComparison.Ordinal);
        }
    }
}
