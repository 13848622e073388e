/*
 * Three named choices valued 0 to 2, with no display attributes.
 */
using System.Windows.Forms;

namespace Quaneno.BelnoRen.Core.Feeling
{
    internal enum Company
    {
        Feeling,
        ATWin,
        AdvancedAnalog,
    }
}
