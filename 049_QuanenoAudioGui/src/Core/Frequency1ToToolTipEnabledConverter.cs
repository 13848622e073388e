namespace Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Gui.Factory;
using System;
using System.Globalization;

/// <summary>
/// Tool Tip Enabled after checking validity of a new selected Frequency (<see cref="FilterType.Filter1"/>) for an individual voice or subsubsection.<br/>
/// <br/>
/// MultiValueConverter that takes 3
///   [1] : The 'current' <see cref="MorseSettings.SampleRate"/>.
///   [2] : The current <see cref="FilterType"/>, used for determining which <see cref="FilterType.Filter1"/> to use.
/// </summary>
/// <returns>
/// A <see cref="bool"/>.<br/>
/// True if a valid range exists, false otherwise.<br/>
/// If an error is encountered, we ignore the error and return the default (know good) value.
/// </returns>
internal class Frequency1ToToolTipEnabledConverter : IMultiValueConverters {

    /// <summary>
    /// DefaultValue is false, so the tool tip stays off when the inputs can't be read.
    /// </summary>
    public Frequency1ToToolTipEnabledConverter() : base(3, false) { }

    public override object Convert(object[] values,
        Type targetType, object parameter, CultureInfo culture) {
        try {
            if(!VerifyValues(values)) return DefaultValue;
            // Index [0] is counted by the base but never read here; only [1] and [2] are checked.
            if(values[1]?.GetType() != typeof(int)) return DefaultValue;
            if(values[2]?.GetType().IsEnum == false) return DefaultValue;
            int sampleRate = (int)values[1];
            FilterType filterType = (FilterType)values[2];
            int minSampleRatetmp = ProjectFactory.CalculateMinSampleRate(sampleRate);
            int maxSampleRatetmp = ProjectFactory.CalculateMaxSampleRate(sampleRate);
            // The tool tip is enabled only when the range is not empty, that is when the min does
            // not exceed the max.
            return minSampleRatetmp <= maxSampleRatetmp;
        }
        catch {
            return DefaultValue;
        }
    }
}
