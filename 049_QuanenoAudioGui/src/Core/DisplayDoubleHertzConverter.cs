/*
 * Shows the first of two doubles with one decimal followed by Unit. A negative first value, or
 * inputs that are not both boxed doubles, give DefaultValue.
 */
using System;
using System.Globalization;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// Display Double Hertz Converter
    /// </summary>
    internal class DisplayDoubleHertzConverter : IMultiValueConverters
    {
        #region Constructor

        public DisplayDoubleHertzConverter() : base(2, string.Empty) { }

        #endregion

        #region Property

        /// <summary>
        /// Appended directly after the number, so any space must be part of the unit text, for
        /// example " Hz".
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

            // For example, 440.26 with Unit " Hz" → "440.3 Hz". string.Format uses the current
            // culture, not the culture argument.
            return string.Format("{0:0.0}{1}", avg, Unit);
        }

        #endregion
    }
}
