/*
 * A single byte cell in the hex column, built on AbstractByte. Its two multi-value converters turn
 * bound values into the cell's foreground brush and its two-digit text. OnRender then paints the
 * background and that text itself. Clear resets the action and the highlight while InternalChange
 * is true.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Quaneno.Gui.Wpf.Core;

internal class HexByte : AbstractByte
{
    /// <summary>
    /// Expects eight values in this order: isCaret, isSelected, action, index, caret brush,
    /// highlight brush, normal brush, caretIsHexByte. A missing or wrongly typed value, or any
    /// exception, yields a transparent brush.
    /// </summary>
    private class ForegroundConverter : IMultiValueConverters
    {
        public ForegroundConverter() : base(8, Brushes.Transparent)
        {
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values) || values[0].GetType() != typeof(bool) || values[1].GetType() != typeof(bool) || !values[2].GetType().IsEnum
                    || values[3].GetType() != typeof(long) || values[4] is not Brush || values[5] is not Brush || values[6] is not Brush
                    || values[7].GetType() != typeof(bool))
                {
                    return DefaultValue;
                }

                var isCaret = (bool)values[0];
                var isSelected = (bool)values[1];
                var action = (ByteAction)values[2];
                var index = (long)values[3];
                var caretForeground = (Brush)values[4];
                var highlightForeground = (Brush)values[5];
                var foreground = (Brush)values[6];
                var caretIsHexByte = (bool)values[7];

                // The caret brush wins first. Next comes the highlight brush when the cell is
                // selected, has an action, or the caret is in the hex column. Otherwise index
                // parity decides: index 4 gets the highlight brush and index 5 the normal brush.
                return isCaret ? caretForeground : isSelected || action != ByteAction.Nothing || caretIsHexByte ? highlightForeground : index % 2 == 0 ? highlightForeground : foreground;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
    /// <summary>
    /// Expects the byte, a length and an actual length. The text is two uppercase hex digits only
    /// when length is not -1 and is below actual length. For example, 0x0A with length 3 and actual
    /// length 10 shows "0A", while length 10 shows an empty string.
    /// </summary>
    private class TextConverter : IMultiValueConverters
    {
        public TextConverter() : base(3, string.Empty)
        {
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values) || values[0] is not byte || values[1].GetType() != typeof(long) || values[2].GetType() != typeof(long))
                {
                    return DefaultValue;
                }

                var length = (long)values[1];
                var actualLength = (long)values[2];

                return length == -1 || length >= actualLength ? DefaultValue : $"{((byte?)values[0])!.Value:X2}";
            }
            catch
            {
                return DefaultValue;
            }
        }
    }

    public override bool IsHexByte => true;
    protected override IMultiValueConverter GenerateForegroundConverter => new ForegroundConverter();
    protected override IMultiValueConverter GenerateTextConverter => new TextConverter();

    /// <summary>
    /// The cell is its own DataContext, so its bindings read its own properties. It can take
    /// keyboard focus and has a fixed width of 20.
    /// </summary>
    public HexByte()
    {
        DataContext = this;
        Focusable = true;
        Width = 20;
    }

    /// <summary>
    /// InternalChange stays true while Action and IsHighLight are reset, and is set back to false
    /// afterwards.
    /// </summary>
    public override void Clear()
    {
        InternalChange = true;

        Action = ByteAction.Nothing;
        IsHighLight = false;

        InternalChange = false;
    }

    /// <summary>
    /// Draws the text with the invariant culture, left to right, at the element's DPI scale, inset
    /// 2 units from the left edge.
    /// </summary>
    protected override void OnRender(DrawingContext dc)
    {
        if (Background != null)
            dc.DrawRectangle(Background, null, new Rect(0, 0, RenderSize.Width, RenderSize.Height));

        var typeface = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
        var formattedText = new FormattedText(Text, System.Globalization.CultureInfo.InvariantCulture, FlowDirection.LeftToRight, typeface, FontSize, Foreground, VisualTreeHelper.GetDpi(this).PixelsPerDip);

        dc.DrawText(formattedText, new Point(2, 0));
    }
}
