/*
 * Handler type for a focus change that receives a channel name.
 */
namespace Quaneno.NorriTec.Gui.ActionWindow
{
    public delegate void ActionChannelFocusChangedEventHandler(string ChannelName);
}
