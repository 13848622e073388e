using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Quick_IO.Gui;

/// <summary>
///     The style of the CheckBox controls in the Quick IO.
/// </summary>
public class CheckBoxStyle : Style
{
    /// <summary>
    ///     Creates a new <see cref="CheckBoxStyle" /> object.
    /// </summary>
    public CheckBoxStyle()
    {
        TargetType = typeof(CheckBox);

        // The bold weight, size 12 and shared font family match LabelStyle and SubGroupBoxStyle,
        // so check boxes line up visually with the labels beside them.
        Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.Bold));
        Setters.Add(new Setter(Control.FontSizeProperty, 12.0));
        Setters.Add(new Setter(Control.FontFamilyProperty, Settings.FontFamily));
    }
}
