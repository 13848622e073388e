/*
 * Holds a twinkle step's duration and flash frequency, each clamped into its own limits on every
 * set, raising PropertyChanged only when the stored value changes. The limits must be set before
 * the values, since both limits at 0 turn every value into 0.
 */
using System;
using GalaSoft.MvvmLight;

namespace Quaneno.QFan.Wpf.ViewModel.ActionTable.Configure
{
    /// <summary>
    /// The twinkle dialog: how long the step lasts and how often the picture flashes a second,
    /// each kept within its limits.
    /// </summary>
    public class TwinkleViewModel : ViewModelBase
    {
        private float _Duration;
        private float _Frequency;

        public float Max_Duration { get; set; }
        public float Min_Duration { get; set; }
        public float Max_Frequency { get; set; }
        public float Min_Frequency { get; set; }

        public float Duration
        {
            get => _Duration;
            set
            {
                // With limits 1 and 30, setting 45 stores 30, and setting 45 again raises no event
                // because the clamped value is unchanged.
                value = Math.Max(Min_Duration, Math.Min(Max_Duration, value));
                if (_Duration != value)
                {
                    _Duration = value;
                    RaisePropertyChanged(nameof(Duration));
                }
            }
        }

        public float Frequency
        {
            get => _Frequency;
            set
            {
                // Frequency clamps the same way: with limits 0.5 and 8, setting 10 stores 8.
                value = Math.Max(Min_Frequency, Math.Min(Max_Frequency, value));
                if (_Frequency != value)
                {
                    _Frequency = value;
                    RaisePropertyChanged(nameof(Frequency));
                }
            }
        }
    }
}
