/*
 * WPF binding converters that turn boxed ints into display strings or doubles, invert a bool, and
 * choose between a full path and its file name. Each concrete converter passes its fallback result
 * to an abstract base, which stores it as DefaultValue. The base also supplies a ConvertBack that
 * returns null and a guard that rejects null or DependencyProperty.UnsetValue. Every Convert
 * returns the fallback when the guard or a type check fails, or when any exception is thrown.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Quaneno.QSound.Gui.Dialog
{
    internal class IntegerToFLOAStringConverter : IValueConverters
    {
        #region COSTRUCTORS

        public IntegerToFLOAStringConverter()
            : base("-Inf")
        { }

        #endregion COSTRUCTORS

        #region METHODS

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Only a boxed int passes, so a long or double input returns "-Inf" rather than
                // being converted.
                if (!VerifyValue(value) || value.GetType() != typeof(int))
                { return DefaultValue; }

                // The input is in hundredths: 1250 becomes "12.5", and -8000 or lower becomes
                // "-Inf".
                return System.Convert.ToDouble(value) <= -8000 ? "-Inf" : string.Format("{0:F1}", System.Convert.ToDouble(value) / 100);
            }
            catch { return DefaultValue; }
        }

        #endregion METHODS
    }

    internal class IntegerToDBStringConverter : IValueConverters
    {
        #region COSTRUCTORS

        public IntegerToDBStringConverter()
            : base("[ 0.00% ]")
        { }

        #endregion COSTRUCTORS

        #region METHODS

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValue(value) || value.GetType() != typeof(int))
                { return DefaultValue; }

                // The int is in hundredths of a decibel, so -600 becomes -6.0 and then "[ 50.12%
                // ]".
                return string.Format("[ {0}% ]", DBConvertToPercent(System.Convert.ToDouble(value) / 100));
            }
            catch { return DefaultValue; }
        }

        /// <summary>
        /// Maps decibels to a linear percentage as 10^(dB/20)*100, so 0 gives "100.00" and 6 gives
        /// about "199.53". Values at or below -80 are clamped to "0.00".
        /// </summary>
        private string DBConvertToPercent(double value)
        {
            if (value <= -80) { return "0.00"; }

            var pow = value / 20;
            var db = Math.Pow(10, pow);
            return string.Format("{0:F2}", db * 100);
        }

        #endregion METHODS
    }

    internal class IntegerToDoubleConverter : IValueConverters
    {
        #region COSTRUCTORS

        public IntegerToDoubleConverter() : base(0.0) { }

        #endregion COSTRUCTORS

        #region METHODS

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValue(value) || value.GetType() != typeof(int))
                { return DefaultValue; }

                // Returns the raw integer as a double, without the division by 100 that the string
                // converters apply.
                return System.Convert.ToDouble(value);
            }
            catch { return DefaultValue; }
        }

        #endregion METHODS
    }

    internal class FilePathToStringConverter : IMultiValueConverters
    {
        #region COSTRUCTORS

        public FilePathToStringConverter() : base(2, string.Empty) { }

        #endregion COSTRUCTORS

        #region METHODS

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Expects exactly two bound values, a string path first and a bool flag second;
                // any other shape yields an empty string.
                if (!VerifyValues(values) || values[0].GetType() != typeof(string) || values[1].GetType() != typeof(bool))
                { return DefaultValue; }
                var onlyName = (bool)values[1];
                var path = (string)values[0];

                // When the flag is true, only the last path segment is kept, so a path ending in
                // "track.wav" shows "track.wav".
                return onlyName ? System.IO.Path.GetFileName(path) : path;
            }
            catch (Exception) { return DefaultValue; }
        }

        #endregion METHODS
    }

    internal class NotBooleanConverter : IValueConverters
    {
        #region COSTRUCTORS

        public NotBooleanConverter()
            : base(false)
        { }

        #endregion COSTRUCTORS

        #region METHODS

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValue(value))
                { return DefaultValue; }

                // A value that is not a bool makes the cast throw, and the catch turns that into
                // false.
                return !((bool)value);
            }
            catch { return DefaultValue; }
        }

        #endregion METHODS
    }

    internal abstract class IValueConverters : DependencyObject, IValueConverter
    {

        #region PROPERTIES

        protected internal object DefaultValue { get; }

        #endregion PROPERTIES

        #region COSTRUCTORS

        protected IValueConverters(object defaultValue)
        { DefaultValue = defaultValue; }

        #endregion COSTRUCTORS

        #region METHODS

        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        /// <summary>
        /// Returns null unless a subclass overrides it, and none of the converters above do.
        /// </summary>
        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        { return null; }

        protected internal bool VerifyValue(object value)
        {
            if (value == null)
            { return false; }
            // This is a reference comparison against the sentinel WPF passes while a binding has
            // not resolved yet.
            return value != DependencyProperty.UnsetValue;
        }

        #endregion METHODS
    }

    internal abstract class IMultiValueConverters : IMultiValueConverter
    {
        #region PROPERTIES

        protected internal int Length { get; }

        protected internal object DefaultValue { get; }

        #endregion PROPERTIES


        #region COSTRUCTORS

        /// <summary>
        /// length fixes how many bound values VerifyValues accepts.
        /// </summary>
        protected IMultiValueConverters(int length, object defaultValue)
        {
            Length = length;
            DefaultValue = defaultValue;
        }

        #endregion COSTRUCTORS

        #region METHODS

        public abstract object Convert(object[] values, Type targetType, object parameter, CultureInfo culture);

        public virtual object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        { return null; }

        protected internal bool VerifyValues(object[] values)
        {
            // A count mismatch fails the check, for example three bindings against a length of 2.
            if (values == null || values.Length != Length)
            { return false; }

            // Null entries pass here and are left to the subclass type checks, where GetType on
            // null throws and the catch returns the default.
            return values.All(t => t != DependencyProperty.UnsetValue);
        }

        #endregion METHODS
    }
}
