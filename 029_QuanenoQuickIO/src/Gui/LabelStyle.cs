using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Gui;

/// <summary>
///     The style of the labels in the Quick IO.
/// </summary>
public class LabelStyle : Style
{
    /// <summary>
    ///     Creates a new <see cref="LabelStyle" /> object.
    /// </summary>
    public LabelStyle()
    {
        TargetType = typeof(Label);

        Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.Bold));
        Setters.Add(new Setter(Control.FontSizeProperty, 12.0));
        Setters.Add(new Setter(Control.FontFamilyProperty, Settings.FontFamily));
        // Left and vertically centered content lets labels line up with the right-aligned,
        // centered text in the text boxes beside them.
        Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Left));
        Setters.Add(new Setter(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center));
    }
}
