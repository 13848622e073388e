namespace Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Gui.Factory;
using System;
using System.Globalization;

/// <summary>
/// Tool Tip Enabled after checking validity of a new selected Frequency (<see cref="FilterType.Filter2"/>) for an individual voice or subsubsection.<br/>
/// <br/>
/// MultiValueConverter that takes 4
///   [1] : The 'current' <see cref="MorseSettings.SampleRate"/>.
///   [2] : <see cref="FilterType.Filter1"/>
///   [3] : The current <see cref="FilterType"/>, used for determining which <see cref="FilterType.Filter1"/> to use.
/// </summary>
/// <returns>
/// A <see cref="bool"/>.<br/>
/// True if a valid range exists, false otherwise.<br/>
/// If an error is encountered, we ignore the error and return the default (know good) value.
/// </returns>
internal class Frequency2ToToolTipEnabledConverter : IMultiValueConverters {

    /// <summary>
    /// DefaultValue is false. Index [0] is counted by the base but not read.
    /// </summary>
    public Frequency2ToToolTipEnabledConverter() : base(4, false) { }

    public override object Convert(object[] values,
        Type targetType, object parameter, CultureInfo culture) {
        try {
            if(!VerifyValues(values)) return DefaultValue;
            if(values[1]?.GetType() != typeof(int)) return DefaultValue;
            if(values[2]?.GetType() != typeof(int)) return DefaultValue;
            if(values[3]?.GetType().IsEnum != true) return DefaultValue;
            int sampleRate = (int)values[1];
            int frequency1 = (int)values[2];
            FilterType filterType = (FilterType)values[3];
            int tmpFrequency = frequency1;
            int maxSampleRate = ProjectFactory.CalculateMaxSampleRate(sampleRate);
            // The lowest allowed Filter2 value is frequency1 + 100 for Filter2 and frequency1 + 1
            // for Filter3. The tool tip is shown only if that lowest value still fits under the
            // max and neither value is zero.
            switch(filterType) {
            case FilterType.Filter2:
                tmpFrequency += 100;
                if(tmpFrequency <= maxSampleRate && tmpFrequency != 0 && maxSampleRate != 0) return true;
                break;
            case FilterType.Filter3:
                tmpFrequency++;
                if(tmpFrequency <= maxSampleRate && tmpFrequency != 0 && maxSampleRate != 0) return true;
                break;
            // Other filter types have no Filter2 range, so the tool tip stays off.
            default:
                break;
            }
            return DefaultValue;
        }
        catch {
            return DefaultValue;
        }
    }
}
