/*
 * Colours a size readout. When the second bound int is below the first, the result is the error
 * brush. Otherwise it is the SolidColorBrush parameter or, when there is none, the title font
 * brush.
 */
using Quaneno.QTone.Gui;
using System;
using System.Windows.Media;

namespace Quaneno.QTone.Core
{
    internal class OverRomSizeToColorConverter : IMultiValueConverters
    {
        public OverRomSizeToColorConverter()
            : base(2, Settings.TitleFontBrush) { }

        public override Object Convert(Object[] values, Type targetType,
            Object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                SolidColorBrush normalBrush = (SolidColorBrush)parameter ?? Settings.TitleFontBrush;
                // Unusable inputs give the normal brush, not the error brush. A parameter of
                // another type throws into the catch and gives the title brush.
                if (!VerifyValues(values)) return normalBrush;

                int resultCode = (int)values[1];
                int imagerSize = (int)values[0];

                return resultCode < imagerSize ? Settings.ErrorBrush : normalBrush;
            }
            catch { return DefaultValue; }
        }
    }
}
