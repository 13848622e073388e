/*
 * Handler type that receives whether a channel is now selected.
 */
using System;

namespace Quaneno.NorriTec.Gui.ActionWindow
{
    public delegate void ActChannelFocusChangedEventHandler(Boolean IsSelected);
}
