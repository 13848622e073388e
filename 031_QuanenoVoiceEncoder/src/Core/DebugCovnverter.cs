/*
 * Passes the bound value through unchanged in both directions. Neither method checks or returns
 * DefaultValue, so null and UnsetValue pass through as well.
 */
using System;
using System.Globalization;

namespace Quaneno.VoiceEncoder.Core
{
    internal class DebugCovnverter : IValueConverters
    {
        public DebugCovnverter() : base(null) { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
