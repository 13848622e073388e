/*
 * Maps each CommandType to a resource icon name and to a Ctrl key shortcut. Commands with no
 * mapping get an empty name or a null gesture.
 */
using System.Windows.Input;

namespace Quaneno.Gui.Wpf.Core;

internal static class CommandWords
{
    /// <summary>
    /// Exit maps to the "Close" icon rather than to its own name. SelectAll and any other unlisted
    /// value get an empty string.
    /// </summary>
    internal static string GetResourceIconName(CommandType type)
    {
        return type switch
        {
            CommandType.New => "New",
            CommandType.Clear => "Clear",
            CommandType.Open => "Open",
            CommandType.Save => "Save",
            CommandType.SaveAs => "SaveAs",
            CommandType.Exit => "Close",
            CommandType.Cut => "Cut",
            CommandType.Copy => "Copy",
            CommandType.Paste => "Paste",
            CommandType.Padding => "Padding",
            _ => string.Empty
        };
    }

    /// <summary>
    /// Only seven commands get a Ctrl shortcut; every other value returns null.
    /// ContextCommandDictionary stores that null as the item's InputGesture, so its
    /// InputGestureText is then empty.
    /// </summary>
    internal static KeyGesture GetInputGesture(CommandType type)
    {
        return type switch
        {
            CommandType.New => new KeyGesture(Key.N, ModifierKeys.Control, "Ctrl+N"),
            CommandType.Open => new KeyGesture(Key.O, ModifierKeys.Control, "Ctrl+O"),
            CommandType.Cut => new KeyGesture(Key.X, ModifierKeys.Control, "Ctrl+X"),
            CommandType.Copy => new KeyGesture(Key.C, ModifierKeys.Control, "Ctrl+C"),
            CommandType.Paste => new KeyGesture(Key.V, ModifierKeys.Control, "Ctrl+V"),
            CommandType.Save => new KeyGesture(Key.S, ModifierKeys.Control, "Ctrl+S"),
            CommandType.SelectAll => new KeyGesture(Key.A, ModifierKeys.Control, "Ctrl+A"),
            _ => null
        };
    }
}
