namespace Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Gui.Factory;
using System;
using System.Globalization;
using System.Windows.Media;

/// <summary>
/// Foreground Color after checking validity of a new selected Frequency (<see cref="FilterType.Filter1"/>) for an individual voice or subsubsection.<br/>
/// 
/// MultiValueConverter that takes 4
///   [0] : The 'current' <see cref="MorseSettings.SampleRate"/>.
///   [1] : The new selected <see cref="FilterType.Filter1"/>.
///   [2] : The current <see cref="FilterType"/>, used for determining which <see cref="FilterType.Filter1"/> to use.
///   [3] : <see cref="MainWindow.UseExperimentalValidation"/>.
/// </summary>
/// <returns>
/// A <see cref="bool"/>.<br/>
/// False if the new value is valid, true otherwise.<br/>
/// If an error is encountered, we ignore the error and return the default (know good) value.
/// </returns>
internal class Frequency1ToForegroundConverter : IMultiValueConverters {

    /// <summary>
    /// DefaultValue is true, so anything that can't be checked shows the warning foreground.
    /// </summary>
    public Frequency1ToForegroundConverter() : base(4, true) { }

    public override object Convert(object[] values,
        Type targetType, object parameter, CultureInfo culture) {
        try {
            if(!VerifyValues(values)) return DefaultValue;
            if(values[0]?.GetType() != typeof(int)) return DefaultValue;
            if(values[1]?.GetType() != typeof(int)) return DefaultValue;
            if(values[2]?.GetType().IsEnum == false) return DefaultValue;
            if(values[3]?.GetType() != typeof(bool)) return DefaultValue;
            int sampleRate = (int)values[0];
            int frequency = (int)values[1];
            FilterType filterType = (FilterType)values[2];
            bool useExperimentalValidation = (bool)values[3];
            // The value counts as valid only when it lies inside the inclusive range from the min
            // to the max for the sample rate and experimental validation is off. With experimental
            // validation on, the warning is always shown.
            return ProjectFactory.CalculateMinSampleRate(sampleRate) <= frequency &&
                   frequency <= ProjectFactory.CalculateMaxSampleRate(sampleRate) &&
                   !useExperimentalValidation
                ? false
                : DefaultValue;
        }
        catch {
            return DefaultValue;
        }
    }
}
