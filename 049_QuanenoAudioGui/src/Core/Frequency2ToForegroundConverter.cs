namespace Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Gui.Factory;
using System;
using System.Globalization;
using System.Windows.Media;

/// <summary>
/// Foreground Color after checking validity of a new selected Frequency (<see cref="FilterType.Filter2"/>) for an individual voice or subsubsection.<br/>
/// 
/// MultiValueConverter that takes 5
///   [0] : The 'current' <see cref="MorseSettings.SampleRate"/>.
///   [1] : <see cref="FilterType.Filter1"/>
///   [2] : The new selected <see cref="FilterType.Filter2"/>.
///   [3] : The current <see cref="FilterType"/>, used for determining which <see cref="FilterType.Filter1"/> to use.
///   [4] : <see cref="MainWindow.UseExperimentalValidation"/>.
/// </summary>
/// <returns>
/// A <see cref="bool"/>.<br/>
/// False if the new value is valid, true otherwise.<br/>
/// If an error is encountered, we ignore the error and return the default (know good) value.
/// </returns>
internal class Frequency2ToForegroundConverter : IMultiValueConverters {

    /// <summary>
    /// DefaultValue is true, so every failed check below shows the warning foreground.
    /// </summary>
    public Frequency2ToForegroundConverter() : base(5, true) { }

    public override object Convert(object[] values,
        Type targetType, object parameter, CultureInfo culture) {
        try {
            if(!VerifyValues(values)) return DefaultValue;
            if(values[0]?.GetType() != typeof(int)) return DefaultValue;
            if(values[1]?.GetType() != typeof(int)) return DefaultValue;
            if(values[2]?.GetType() != typeof(int)) return DefaultValue;
            if(values[3]?.GetType().IsEnum == false) return DefaultValue;
            if(values[4]?.GetType() != typeof(bool)) return DefaultValue;
            int sampleRate = (int)values[0];
            int frequency1 = (int)values[1];
            int frequency2 = (int)values[2];
            FilterType filterType = (FilterType)values[3];
            bool useExperimentalValidation = (bool)values[4];
            // With experimental validation on, the value is always flagged, the same as in the
            // Filter1 converter.
            if(useExperimentalValidation) return DefaultValue;
            int minSampleRate = ProjectFactory.CalculateMinSampleRate(sampleRate);
            int maxSampleRate = ProjectFactory.CalculateMaxSampleRate(sampleRate);
            if(minSampleRate > frequency2) return DefaultValue;
            if(frequency2 > maxSampleRate) return DefaultValue;
            // Filter3 needs frequency2 strictly above frequency1. Filter2 needs a gap of at least
            // 100, so with frequency1 = 1000 the lowest valid frequency2 is 1100. Other filter
            // types only need the sample-rate range.
            switch(filterType) {
            case FilterType.Filter3:
                if(frequency2 <= frequency1) return DefaultValue;
                break;
            case FilterType.Filter2:
                if(frequency2 < frequency1 + 100) return DefaultValue;
                break;
            default:
                break;
            }
            return false;
        }
        catch {
            return DefaultValue;
        }
    }
}
