/*
 * Carries color preview change data to event handlers: mark and custom color lists that start
 * empty, a ChangedCondition that starts at Node, and two indexes that start at -1.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Quaneno.Action.Gui.ActionComponent.ColorPreviewBar
{
    public class ColorPreviewEventArgs : System.EventArgs
    {
        public List<IColorMark> ColorMarks { get; set; } = new List<IColorMark>();

        public List<Color> CustomColors { get; set; } = new List<Color>();

        public ChangedCondition Condition { get; set; } = ChangedCondition.Node;


        public int Index { get; set; } = -1;

        public int CurrnetColorMarkIndex { get; set; } = -1;
    }
}
