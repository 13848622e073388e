/*
 * Builds a window title from a file path by prefixing it with DefaultValue and " - ". An empty or
 * null path, or a value that is not a string, gives DefaultValue on its own.
 */
using System;
using System.Globalization;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// Wrapping String to File Path
    /// </summary>
    internal class FilePathToFilterWindowStringConverter : IValueConverters
    {
        #region Constructor

        public FilePathToFilterWindowStringConverter() : base("Filter File") { }

        #endregion

        #region Implementation of IValueConverters

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValue(value) || value?.GetType() != typeof(string))
                    return DefaultValue;

                string path = (string)value;
                // For example, if DefaultValue is the "Filter File" passed to the base
                // constructor, "C:\a.wav" becomes "Filter File - C:\a.wav".
                return string.IsNullOrEmpty(path) ? DefaultValue : string.Format("{0} - {1}", DefaultValue, path);
            }
            catch
            {
                return DefaultValue;
            }
        }

        #endregion
    }
}
