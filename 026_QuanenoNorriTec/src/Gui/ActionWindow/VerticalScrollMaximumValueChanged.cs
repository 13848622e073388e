/*
 * Handler type that receives a vertical scroll maximum as an Int32.
 */
using System;

namespace Quaneno.NorriTec.Gui.ActionWindow
{
    public delegate void VerticalScrollMaximumValueChangedEventHandler(Int32 MaxValue);
}
