/*
 * Times in milliseconds not declared by length, so comparing values does not compare durations:
 * MS4_5, value 2, is shorter than MS72, value 0.
 */
using System.Windows.Forms;
using Quaneno.BelnoRen.Core;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core.Elan
{
    internal enum TimeType
    {
        [NameDisplay("72 mS")]
        MS72,
        [NameDisplay("288 mS")]
        MS288,
        [NameDisplay("4.5 mS")]
        MS4_5,
        [NameDisplay("18 mS")]
        MS18
    }
}
