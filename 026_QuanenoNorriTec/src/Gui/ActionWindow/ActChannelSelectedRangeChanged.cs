/*
 * Handler type that receives a channel's selected Range.
 */
using Quaneno.Action.Gui.ActionComponent;

namespace Quaneno.NorriTec.Gui.ActionWindow
{

    public delegate void ActChannelSelectedRangeChangedEventHandler(Range SelectedRange);
}
