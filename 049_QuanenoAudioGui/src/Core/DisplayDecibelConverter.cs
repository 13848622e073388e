/*
 * Shows a decibel reading with one decimal followed by Unit, or "-Inf" plus Unit when the reading
 * is NaN. It is hidden as DefaultValue whenever the average in values[0] is negative.
 */
using System;
using System.Globalization;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// Display Decibel Converter
    /// </summary>
    internal class DisplayDecibelConverter : IMultiValueConverters
    {
        #region Constructor

        public DisplayDecibelConverter() : base(2, string.Empty) { }

        #endregion

        #region Property

        /// <summary>
        /// Settable from XAML; it defaults to empty, so only the number appears.
        /// </summary>
        public string Unit { get; set; } = string.Empty;

        #endregion

        #region Implementation of IMultiValueConverters

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValues(values) || values[0].GetType() != typeof(double) || values[1].GetType() != typeof(double))
                return DefaultValue;

            double avg = (double)values[0];
            double db = (double)values[1];
            if (avg < 0)
                return DefaultValue;

            // For example, with Unit " dB", −12.34 → "-12.3 dB" and NaN → "-Inf dB". The number
            // follows the current culture.
            return !double.IsNaN(db) ? string.Format("{0:0.0}{1}", db, Unit) : (object)("-Inf" + Unit);
        }

        #endregion
    }
}
