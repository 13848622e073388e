/*
 * Puts options that have a short name first, ordered by character code, then the rest by ordinal
 * long name.
 */
using System;
using System.Collections.Generic;
using Quaneno.CommandLine;

namespace Quaneno.Ar.Command {
    
    class CmdOptionCompare : IComparer<ICmdOption>
    {
        public int Compare(ICmdOption x, ICmdOption y)
        {
            if (x.HasShortName && y.HasShortName)
                return x.ShortName - y.ShortName;
            if (x.HasShortName)
                return -1;
            if (y.HasShortName)
                return 1;

            return String.Compare(x.LongName, y.LongName, StringComparison.Ordinal);
        }
    }

}
