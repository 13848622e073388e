/*
 * Builds a WPF style for IntegerUpDown controls that turns off the input method, sets a
 * normal-weight 12-point font from Settings, and limits values to the range 0 to 100. A trigger
 * turns the text gray while the control is disabled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quaneno.Gui.Wpf;

namespace Quaneno.Quick_IO.Gui;

/// <summary>
///     The style of the <see cref="IntegerUpDown" /> control in the Quick IO.
/// </summary>
public class IntegerUpDownStyle : Style
{
    /// <summary>
    ///     Creates a new <see cref="IntegerUpDownStyle" /> object.
    /// </summary>
    public IntegerUpDownStyle()
    {
        TargetType = typeof(IntegerUpDown);

        Setters.Add(new Setter(InputMethod.IsInputMethodEnabledProperty, false));
        Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.Normal));
        Setters.Add(new Setter(Control.FontSizeProperty, 12.0));
        Setters.Add(new Setter(Control.FontFamilyProperty, Settings.FontFamily));
        // These are style values, so a Maximum or Minimum set directly on one control overrides
        // them.
        Setters.Add(new Setter(IntegerUpDown.MaximumProperty, 100));
        Setters.Add(new Setter(IntegerUpDown.MinimumProperty, 0));

        // While IsEnabled is false, the system gray-text brush replaces the foreground; it reverts
        // when the control is enabled again.
        var tridger = new Trigger
        {
            Property = UIElement.IsEnabledProperty,
            Value = false
        };

        tridger.Setters.Add(new Setter(Control.ForegroundProperty, SystemColors.GrayTextBrush));

        Triggers.Add(tridger);
    }
}
