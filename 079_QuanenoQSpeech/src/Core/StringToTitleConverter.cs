/*
 * Multi-value converter that turns a show flag, a file name and a fallback string into a title,
 * returning an empty string when the inputs fail the checks.
 */
using System;
using System.Globalization;
using Quaneno.Gui.Wpf;

namespace Quaneno.QSpeech.Core
{
    internal class StringToTitleConverter : IMultiValueConverters
    {
        public StringToTitleConverter() : base(3, string.Empty) { }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values) || !VerifyTypes(values, typeof(bool), 0)
                    || !VerifyTypes(values, typeof(string), 1, 2))
                {
                    return DefaultValue;
                }

                var showFileName = (bool)values[0];
                var fileName = (string)values[1];
                var resources = (string)values[2];

                if (fileName == null)
                {
                    return DefaultValue;
                }

                // (true, "", "R") gives "R", (true, "a.prj", "R") gives "a.prj", and a false flag
                // gives an empty string.
                return !showFileName ? string.Empty : fileName != string.Empty ? fileName : resources;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
