/*
 * Bundles a mouse hook event with the offsetAllow flag; both are read-only after construction.
 */
namespace Quaneno.Gui.Wpf.Core;

internal class MouseMoveInformation
{
    internal MouseMoveInformation(MouseHook.MouseEventArgs eventArgs, bool offsetAllow)
    {
        EventArgs = eventArgs;
        OffsetAllow = offsetAllow;
    }

    internal MouseHook.MouseEventArgs EventArgs { get; }
    internal bool OffsetAllow { get; }
}
