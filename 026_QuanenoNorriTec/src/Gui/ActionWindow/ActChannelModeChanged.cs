/*
 * Handler type that receives a channel's new ChannelMode.
 */
namespace Quaneno.NorriTec.Gui.ActionWindow
{
    public delegate void ActChannelModeChangedEventHandler(ChannelMode Mode);
}
