/*
 * View model for the high IRC frequency option paired with a frequency divider. It holds the
 * selected frequency and divider, a separate enable flag for each, a display text and the panel's
 * visibility. Setters raise PropertyChanged only on an actual change. Changing either HighIrcFreq
 * or FreqDivider also calls OscFrequencyChangeAction, so an owner can recompute what depends on
 * the pair. HighIRCFrequencyText is never derived here and must be set from outside.
 */
using System;
using System.Windows;
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    /// <summary>
    /// HIGH Irc Frequency ViewModel
    /// </summary>
    public class HighIrcFrequencyWithDividerViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts collapsed, so the panel stays hidden until an owner shows it.
        /// </summary>
        private Visibility _controlVisibility = Visibility.Collapsed;
        private bool _frequencyIsEnable;
        private IrcFreq _highIrcFreq;
        private bool _dividerIsEnable;
        private FrequencyDivider _freqDivider;
        private string _highIRCFrequencyText;


        public Visibility ControlVisibility
        {
            get { return _controlVisibility; }
            set
            {
                if (_controlVisibility == value)
                {
                    return;
                }
                _controlVisibility = value;
                RaisePropertyChanged(() => ControlVisibility);
            }
        }



        public bool FrequencyIsEnable
        {
            get { return _frequencyIsEnable; }
            set
            {
                if (_frequencyIsEnable == value)
                {
                    return;
                }
                _frequencyIsEnable = value;
                RaisePropertyChanged(() => FrequencyIsEnable);
            }
        }

        public IrcFreq HighIrcFreq
        {
            get { return _highIrcFreq; }
            set
            {
                if (_highIrcFreq == value)
                {
                    return;
                }
                _highIrcFreq = value;
                RaisePropertyChanged(() => HighIrcFreq);
                // Called after notification and only for a changed value; a null action is
                // skipped.
                OscFrequencyChangeAction?.Invoke();
            }
        }

        public bool DividerIsEnable
        {
            get { return _dividerIsEnable; }
            set
            {
                if (_dividerIsEnable == value)
                {
                    return;
                }
                _dividerIsEnable = value;
                RaisePropertyChanged(() => DividerIsEnable);
            }
        }

        public FrequencyDivider FreqDivider
        {
            get { return _freqDivider; }
            set
            {
                if (_freqDivider == value)
                {
                    return;
                }
                _freqDivider = value;
                RaisePropertyChanged(() => FreqDivider);
                // This is the same callback as HighIrcFreq, so a handler cannot tell which of the
                // two changed and should read both.
                OscFrequencyChangeAction?.Invoke();
            }
        }

        public string HighIRCFrequencyText
        {
            get { return _highIRCFrequencyText; }
            set
            {
                if (_highIRCFrequencyText == value)
                {
                    return;
                }
                _highIRCFrequencyText = value;
                RaisePropertyChanged(() => HighIRCFrequencyText);
            }
        }

        /// <summary>
        /// One shared hook for frequency and divider changes; the enable flags and the text never
        /// invoke it.
        /// </summary>
        public System.Action OscFrequencyChangeAction { get; set; }
    }
}
