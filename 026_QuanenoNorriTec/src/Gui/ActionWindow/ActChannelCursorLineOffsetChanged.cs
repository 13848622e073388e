using System;

namespace Quaneno.NorriTec.Gui.ActionWindow
{
    /// <summary>
    /// Represents the method that will handle the channel cursor line value changed event.
    /// </summary>
    /// <param name="Value">value of cursor line offset</param>
    public delegate void ActChannelCursorLineOffsetChangedEventHandler(Double Value);
}
