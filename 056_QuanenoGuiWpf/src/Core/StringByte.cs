/*
 * A single byte cell in the text column, the counterpart of HexByte. Its converters choose a
 * foreground from the first bound flag and render the byte as one character. OnRender paints the
 * cell with no inset, and Clear resets it in the same way as the hex cell.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Quaneno.Gui.Wpf.Core;

public class StringByte: AbstractByte
{
    /// <summary>
    /// Only positions 0, 4 and 5 are checked and used. A true flag at 0 picks the brush at 4, and
    /// false picks the brush at 5. Failures give a transparent brush.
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
                if (!VerifyValues(values) || values[0].GetType() != typeof(bool) || values[4] is not Brush || values[5] is not Brush)
                {
                    return DefaultValue;
                }

                var isHexByte = (bool)values[0];
                var foreground = (Brush)values[4];
                var otherForeground = (Brush)values[5];

                return isHexByte ? foreground : otherForeground;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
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

                // Uses the same length rule as the hex cell: empty when length is -1 or not below
                // actual length, otherwise one character.
                return length == -1 || length >= actualLength ? DefaultValue : ByteToChar(((byte?)values[0])!.Value).ToString();
            }
            catch
            {
                return DefaultValue;
            }
            
        }

        private static char ByteToChar(byte val)
        {
            // Bytes 0x00 to 0x1F and 0x7F to 0x9F show as '.'. Other bytes are cast straight to a
            // char, so 0x41 becomes 'A', 0x20 a space, and 0xE9 'é'.
            if (val is <= 0x1F or > 0x7E and < 0xA0) return '.';
            return (char)val;
        }
    }


    public override bool IsHexByte => false;
    protected override IMultiValueConverter GenerateForegroundConverter => new ForegroundConverter();
    protected override IMultiValueConverter GenerateTextConverter => new TextConverter();
    /// <summary>
    /// Replaces the converter AbstractByte uses for the caret-column background. HexByte keeps the
    /// base converter.
    /// </summary>
    protected override IValueConverter GenerateCaretIsHexByteToBackgroundConverter => new BooleanToNotBooleanConverter();

    public override void Clear()
    {
        InternalChange = true;

        Action = ByteAction.Nothing;
        IsHighLight = false;

        InternalChange = false;
    }

    protected override void OnRender(DrawingContext dc)
    {
        if (Background != null)
            dc.DrawRectangle(Background, null, new Rect(0, 0, RenderSize.Width, RenderSize.Height));

        var typeface = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
        var formattedText = new FormattedText(Text, System.Globalization.CultureInfo.InvariantCulture, FlowDirection.LeftToRight, typeface, FontSize, Foreground, VisualTreeHelper.GetDpi(this).PixelsPerDip);

        // Drawn at the left edge with no offset, unlike the hex cell's 2-unit inset.
        dc.DrawText(formattedText, new Point(0, 0));

        // Width is set to 12 on every render. Assigning the same value again changes nothing
        // further.
        Width = 12;
    }
}
