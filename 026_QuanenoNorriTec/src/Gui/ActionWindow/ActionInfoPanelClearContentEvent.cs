/*
 * Parameterless handler type for clearing info panel content.
 */
namespace Quaneno.NorriTec.Gui.ActionWindow
{
    public delegate void ActionInfoPanelClearContentEventHandler();
}
