/*
 * Two-way choice of how the Source-System OSC and Time OSC relate, each shown by its NameDisplay
 * text.
 */
using System.Windows.Forms;
using Quaneno.BelnoRen.Core;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core.Alpha
{
    internal enum ClockSourceTypes
    {
        [NameDisplay("Source-System OSC = Time OSC")]
        Equal,
        [NameDisplay("Source-System OSC and Time OSC")]
        And
    }
}
