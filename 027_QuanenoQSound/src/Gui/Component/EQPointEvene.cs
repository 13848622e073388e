/*
 * Delegates for changes to a point's value or enabled state, and for point moves.
 */
namespace Quaneno.QSound.Gui.Component
{
    internal delegate void EQPointProertyEventHandle(object sender, float value);
    internal delegate void EQPointEnablesEventHandle(object sender, bool enabled);
    internal delegate void EQPointMoveEventHandle(EQPoint eq, float x, float y);
}
