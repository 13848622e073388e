/*
 * Carries a mouse button event together with a list of keys. Both are set once at construction,
 * and the list is held by reference rather than copied.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace Quaneno.Gui.Wpf.Core;

internal class MouseDownInformation
{
    internal MouseDownInformation(MouseButtonEventArgs eventArgs, List<Key> multiKeys)
    {
        EventArgs = eventArgs;
        MultiKeys = multiKeys;
    }

    internal MouseButtonEventArgs EventArgs { get; }
    internal List<Key> MultiKeys { get; }
}
