namespace Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Gui.Factory;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Xml;

/// <summary>
/// Tool Tip String after checking validity of a new selected Frequency (<see cref="FilterType.Filter2"/>) for an individual voice or subsubsection.<br/>
/// <br/>
/// MultiValueConverter that takes 4
///   [0] : The data provider for the string.
///   [1] : The 'current' <see cref="MorseSettings.SampleRate"/>.
///   [2] : <see cref="FilterType.Filter1"/>
///   [3] : The current <see cref="FilterType"/>, used for determining which <see cref="FilterType.Filter1"/> to use.
/// </summary>
/// <returns>
/// A <see cref="string"/>.<br/>
/// The filled-in tool tip string for the current acceptable <see cref="FilterType.Filter2"/> range for the new tool tip.<br/>
/// If an error is encountered, we ignore the error and return the default (know good) value.
/// </returns>
internal class Frequency2ToToolTipStringConverter : IMultiValueConverters {

    public Frequency2ToToolTipStringConverter() : base(4, string.Empty) {
    }

    public override object Convert(object[] values,
        Type targetType, object parameter, CultureInfo culture) {
        try {
            if(!VerifyValues(values)) return DefaultValue;
            if(values[0]?.GetType() != typeof(XmlDataProvider)) return DefaultValue;
            if(values[1]?.GetType() != typeof(int)) return DefaultValue;
            if(values[2]?.GetType() != typeof(int)) return DefaultValue;
            if(values[3]?.GetType().IsEnum != true) return DefaultValue;
            if(parameter?.GetType() != typeof(string)) return DefaultValue;
            XmlDataProvider dataProvider = (XmlDataProvider)values[0];
            string uid = (string)parameter;
            int sampleRate = (int)values[1];
            int frequency1 = (int)values[2];
            FilterType filterType = (FilterType)values[3];
            XmlNodeList selected = dataProvider.Document.GetElementsByTagName(uid);
            // tmpFrequency becomes the lower bound shown in the text. The offsets must match those
            // in Frequency2ToForegroundConverter and Frequency2ToToolTipEnabledConverter, or the
            // tool tip and the colour disagree.
            int tmpFrequency = frequency1;
            int maxSampleRate = ProjectFactory.CalculateMaxSampleRate(sampleRate);
            switch(filterType) {
            case FilterType.Filter2:
                tmpFrequency += 100;
                if(tmpFrequency <= maxSampleRate && tmpFrequency != 0 && maxSampleRate != 0) {
                    // The first element with the tag supplies the format: {0} is the lowest
                    // allowed value and {1} is the max.
                    foreach(XmlElement lessThan2kHz in from XmlElement x in selected where x is not null select x) {
                        return string.Format(lessThan2kHz.InnerText, string.Format("{0}", tmpFrequency), string.Format("{0}", maxSampleRate));
                    }
                }
                break;
            case FilterType.Filter3:
                tmpFrequency++;
                if(tmpFrequency <= maxSampleRate && tmpFrequency != 0 && maxSampleRate != 0) {
                    foreach(XmlElement lessThan2kHz in from XmlElement x in selected where x is not null select x) {
                        return string.Format(lessThan2kHz.InnerText, string.Format("{0}", tmpFrequency), string.Format("{0}", maxSampleRate));
                    }
                }
                break;
            default:
                break;
            }
            // Other filter types, an empty range, or a missing element all give the empty string.
            return DefaultValue;
        }
        catch {
            return DefaultValue;
        }
    }
}
