/*
 * Names three pull-high choices, numbered 0, 1 and 2 in declaration order.
 */
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsVALRATRA.ViewModel
{
    internal enum PullHighType {
        Floating = 0, 
        PullHigh, 
        RegisterPullHigh
    }
}
