using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Quick_IO.Gui;

/// <summary>
///     The style of the group box controls in the Quick IO.
/// </summary>
public class SubGroupBoxStyle : Style
{
    /// <summary>
    ///     Creates a new <see cref="SubGroupBoxStyle" /> object.
    /// </summary>
    public SubGroupBoxStyle()
    {
        TargetType = typeof(GroupBox);
        // This sets only fonts, not a template, so nested group boxes keep their default frame,
        // unlike GroupBoxStyle.
        Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.Bold));
        Setters.Add(new Setter(Control.FontSizeProperty, 12.0));
        Setters.Add(new Setter(Control.FontFamilyProperty, Settings.FontFamily));
    }
}
