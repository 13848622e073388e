/*
 * Delegate type for callbacks that receive a check box's bool state.
 */
namespace Quaneno.Gui.Forms
{
    internal delegate void CheckBoxClickedHandler(bool state);
}
