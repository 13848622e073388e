/*
 * Handler type that receives a channel's current location as Coordinates.
 */
namespace Quaneno.NorriTec.Gui.ActionWindow
{
    using Quaneno.Action.Gui.ActionComponent;

    public delegate void ActChannelCurrentLocationChangedEventHandler(Coordinates CurrentLocation);
}
