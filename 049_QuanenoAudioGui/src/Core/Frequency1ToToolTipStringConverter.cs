namespace Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Gui.Factory;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Xml;

/// <summary>
/// Tool Tip String after checking validity of a new selected Frequency (<see cref="FilterType.Filter1"/>) for an individual voice or subsubsection.<br/>
/// <br/>
/// MultiValueConverter that takes 3
///   [0] : The data provider for the string.
///   [1] : The 'current' <see cref="MorseSettings.SampleRate"/>.
///   [2] : The current <see cref="FilterType"/>, used for determining which <see cref="FilterType.Filter1"/> to use.
/// </summary>
/// <returns>
/// A <see cref="string"/>.<br/>
/// The filled-in tool tip string for the current acceptable <see cref="FilterType.Filter1"/> range for the new tool tip.<br/>
/// If an error is encountered, we ignore the error and return the default (know good) value.
/// </returns>
internal class Frequency1ToToolTipStringConverter : IMultiValueConverters {

    /// <summary>
    /// DefaultValue is the empty string, which is shown whenever no text can be built.
    /// </summary>
    public Frequency1ToToolTipStringConverter() : base(3, string.Empty) { }

    public override object Convert(object[] values,
        Type targetType, object parameter, CultureInfo culture) {
        try {
            if(!VerifyValues(values)) return DefaultValue;
            if(values[0]?.GetType() != typeof(XmlDataProvider)) return DefaultValue;
            if(values[1]?.GetType() != typeof(int)) return DefaultValue;
            if(values[2]?.GetType().IsEnum == false) return DefaultValue;
            // The converter parameter names the XML tag holding the tool tip text, so it must be a
            // string.
            if(parameter?.GetType() != typeof(string)) return DefaultValue;
            int sampleRate = (int)values[1];
            XmlDataProvider dataProvider = (XmlDataProvider)values[0];
            FilterType filterType = (FilterType)values[2];
            string uid = (string)parameter;
            XmlNodeList selected = dataProvider.Document.GetElementsByTagName(uid);
            int minSampleRate = ProjectFactory.CalculateMinSampleRate(sampleRate);
            int maxSampleRate = ProjectFactory.CalculateMaxSampleRate(sampleRate);
            if(minSampleRate <= maxSampleRate) {
                // Only the first matching element is used. Its text is a format string with {0}
                // for the minimum and {1} for the maximum.
                foreach(XmlElement lessThan2kHz in from XmlElement x in selected where x is not null select x) {
                    return string.Format(lessThan2kHz.InnerText, string.Format("{0}", minSampleRate), string.Format("{0}", maxSampleRate));
                }
            }
            // This point is reached when the range is empty or no element has the tag.
            return DefaultValue;
        }
        catch {
            return DefaultValue;
        }
    }
}
