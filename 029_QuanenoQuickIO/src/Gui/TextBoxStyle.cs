/*
 * Builds a WPF style for TextBox controls with a fixed size of 79 by 22, right-aligned and
 * vertically centered text, and a normal-weight 12-point font from Settings. It also turns off the
 * input method and undo for these boxes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Gui;

/// <summary>
///     The style of the TextBox controls in the Quick IO.
/// </summary>
public class TextBoxStyle : Style
{
    /// <summary>
    ///     Creates a new <see cref="TextBoxStyle" /> object.
    /// </summary>
    public TextBoxStyle()
    {
        TargetType = typeof(TextBox);
        // With the input method off, text is typed as direct keystrokes rather than composed
        // through an IME.
        Setters.Add(new Setter(InputMethod.IsInputMethodEnabledProperty, false));
        Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.Normal));
        // Width and height are fixed, so long text scrolls inside the box instead of widening it.
        Setters.Add(new Setter(FrameworkElement.WidthProperty, 79.0));
        Setters.Add(new Setter(FrameworkElement.HeightProperty, 22.0));
        Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty,
            HorizontalAlignment.Right));
        Setters.Add(new Setter(Control.VerticalContentAlignmentProperty,
            VerticalAlignment.Center));
        Setters.Add(new Setter(Control.FontSizeProperty, 12.0));
        Setters.Add(new Setter(Control.FontFamilyProperty, Settings.FontFamily));
        // With undo off, Ctrl+Z has no edit history to restore in these boxes.
        Setters.Add(new Setter(TextBoxBase.IsUndoEnabledProperty, false));
    }
}
