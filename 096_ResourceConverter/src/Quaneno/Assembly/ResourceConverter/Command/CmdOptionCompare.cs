/*
 * Orders options for listing. Those with a short name come first, sorted by character code; the
 * rest follow, sorted ordinally by long name.
 */
using System;
using System.Collections.Generic;
using Quaneno.CommandLine;

namespace Quaneno.Assembly.ResourceConverter.Command
{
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
