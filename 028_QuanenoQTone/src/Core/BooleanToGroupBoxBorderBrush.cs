/*
 * Maps a bound Boolean to a group box border brush. True gives the error brush from Settings.
 * False, null or an unset value gives the normal border brush, which is also the fallback value.
 */
using Quaneno.QTone.Gui;
using System;
using System.Globalization;

namespace Quaneno.QTone.Core
{
    internal class BooleanToGroupBoxBorderBrush : IValueConverters
    {
        public BooleanToGroupBoxBorderBrush()
            : base(Settings.BorderBrushBrush) { }

        public override object Convert(Object value, Type targetType,
            Object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value)) return DefaultValue;

            Boolean groupBoxIsExpanded = (Boolean)value;
            
            return groupBoxIsExpanded ? Settings.ErrorBrush : Settings.BorderBrushBrush;
        }
    }
}
