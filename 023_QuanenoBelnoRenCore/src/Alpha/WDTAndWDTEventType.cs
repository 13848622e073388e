/*
 * Watchdog setting: off, or on with its event raising an interrupt or a reset, as the display
 * texts read.
 */
using System.Windows.Forms;
using Quaneno.BelnoRen.Core;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core.Alpha
{
    internal enum WDTAndWDTEventType
    {
        [NameDisplay("Disable")]
        Disable,
        [NameDisplay("Enable(Interrupt)")]
        Enable_Interrupt,
        [NameDisplay("Enable(Reset)")]
        Enable_Reset
    }
}
