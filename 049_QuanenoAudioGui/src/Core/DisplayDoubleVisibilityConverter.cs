/*
 * Decides whether an average and a peak decibel pair is shown. The result is Visible only when
 * both inputs are boxed doubles, the average is not negative and the peak is not above zero.
 */
using System;
using System.Globalization;
using System.Windows;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// Display Double Visibility Converter AVG & Max Decibel
    /// </summary>
    internal class DisplayDoubleVisibilityConverter : IMultiValueConverters
    {
        #region Constructor

        public DisplayDoubleVisibilityConverter() : base(2, Visibility.Hidden) { }

        #endregion

        #region Implementation of IMultiValueConverters

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValues(values) || values[0].GetType() != typeof(double) || values[1].GetType() != typeof(double))
                return DefaultValue;

            double avg = (double)values[0];
            double db = (double)values[1];
            // Comparisons with NaN are false, so a NaN average or peak passes this test and the
            // result is Visible.
            if (avg < 0 || db > 0)
                return DefaultValue;

            return Visibility.Visible;
        }

        #endregion
    }
}
