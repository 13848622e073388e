/*
 * Orders scripts for sorting. Names matching the pins OKY, OKY2, IO1 and IO2 come first, in that
 * order, and any POP name comes last. All other names sort between them alphabetically, ignoring
 * case. For example, oky, Zeta, pop, io2 and Alpha sort to oky, io2, Alpha, Zeta, pop.
 */
using System;
using System.Collections.Generic;
using Quaneno.NorriTec.Core;

namespace Quaneno.NorriTec.Project
{
    class ScriptCompare: IComparer<IScript>
    {
        /// <summary>
        /// Returns negative when script1 sorts first and positive when script2 does.
        /// </summary>
        public int Compare(IScript script1, IScript script2)
        {
            // A script compared with itself gives 0. Later paths order by pin, then by name.
            if (script1.Equals(script2)) return 0;

            // Each pin gets its own pair of checks, so the order of these blocks sets the pin
            // order. Two scripts with the same pin name fall through every block and end at the
            // name compare, giving 0.
            if ((string.Compare(script1.Name, PinNames.OKY.ToString(), true)) != 0)
                if ((string.Compare(script2.Name, PinNames.OKY.ToString(), true)) == 0)
                    return 1;
            if ((string.Compare(script1.Name, PinNames.OKY.ToString(), true)) == 0)
                if ((string.Compare(script2.Name, PinNames.OKY.ToString(), true)) != 0)
                    return -1;
            
            if ((string.Compare(script1.Name, PinNames.OKY2.ToString(), true)) != 0)
                if ((string.Compare(script2.Name, PinNames.OKY2.ToString(), true)) == 0)
                    return 1;
            if ((string.Compare(script1.Name, PinNames.OKY2.ToString(), true)) == 0)
                if ((string.Compare(script2.Name, PinNames.OKY2.ToString(), true)) != 0)
                    return -1;

            if ((string.Compare(script1.Name, PinNames.IO1.ToString(), true)) != 0)
                if ((string.Compare(script2.Name, PinNames.IO1.ToString(), true)) == 0)
                    return 1;
            if ((string.Compare(script1.Name, PinNames.IO1.ToString(), true)) == 0)
                if ((string.Compare(script2.Name, PinNames.IO1.ToString(), true)) != 0)
                    return -1;
            
            if ((string.Compare(script1.Name, PinNames.IO2.ToString(), true)) != 0)
                if ((string.Compare(script2.Name, PinNames.IO2.ToString(), true)) == 0)
                    return 1;
            if ((string.Compare(script1.Name, PinNames.IO2.ToString(), true)) == 0)
                if ((string.Compare(script2.Name, PinNames.IO2.ToString(), true)) != 0)
                    return -1;

            // POP goes the other way from the pins, so it sorts after every other name.
            if (string.Compare(script1.Name, "POP", true) == 0 && string.Compare(script2.Name, "POP", true) != 0) return 1;
            if (string.Compare(script2.Name, "POP", true) == 0 && string.Compare(script1.Name, "POP", true) != 0) return -1;

            // Any other pair is ordered by name, ignoring case.
            return string.Compare(script1.Name, script2.Name, true);
        }
    }
}
