/*
 * Handler type that receives a panel location as a PointF.
 */
using System.Drawing;

namespace Quaneno.NorriTec.Gui.ActionWindow
{
    public delegate void ActionPanelCurrentLocationChangedEventHandler(PointF Location);
}
