/*
 * Handler type that receives a sender and an integer splitter offset.
 */
namespace Quaneno.NorriTec.Gui.ActionWindow
{
    public delegate void ActionChannelSplitterDragedEventHandler(object Sender, int Offset);
}
