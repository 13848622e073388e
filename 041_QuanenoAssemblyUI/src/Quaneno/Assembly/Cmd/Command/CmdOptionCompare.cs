/*
 * Orders options so that all options with short names come first, sorted by character code, so 'E'
 * precedes 'g'. Options with only a long name follow, sorted ordinally by that name.
 */
namespace Quaneno.Assembly.Cmd.Command
{
    using System.Collections.Generic;
    using Quaneno.CommandLine;
    using System;

    internal class CmdOptionCompare : IComparer<ICmdOption>
    {
        #region IComparer<CmdOption> Members

        public int Compare(ICmdOption x, ICmdOption y)
        {
            if (x.HasShortName && y.HasShortName)
            {
                return x.ShortName - y.ShortName;
            }
            else if (x.HasShortName)
            {
                return -1;
            }
            else if (y.HasShortName)
            {
                return 1;
            }
            else
            {
                return string.Compare(x.LongName, y.LongName, StringComparison.Ordinal);
            }
        }

        #endregion
    }
}
