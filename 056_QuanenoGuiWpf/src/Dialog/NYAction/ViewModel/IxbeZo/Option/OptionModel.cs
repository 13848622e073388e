/*
 * Holds the option values for a view. The choice lists are filled once in the constructor. Each
 * setter accepts only a listed value that differs from the current one before raising change
 * notification. Choosing a frame rate of 60 or less also shows the message.
 */
using System;
using System.Collections.Generic;
using Quaneno.Gui.Wpf.Core.Mvvm;
using System.Windows;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.Wpf.Dialog.NYAction.ViewModel.IxbeZo.Option
{
    public class OptionModel : ViewModelBase
    {
        private bool _compression;
        /// <summary>
        /// The default of 80 lies inside the 20 to 150 list and above 60, so the message starts
        /// hidden.
        /// </summary>
        private int _frameRate = 80;
        private double _timeBase = 0.256;
        private Visibility _timeBaseVisibility = Visibility.Collapsed;
        private Visibility _MessageVisible = Visibility.Collapsed;

        public OptionModel()
        {
            FrameRates = new List<int>();
            // Inclusive bounds give 131 entries, 20 through 150.
            for (int i = 20; i <= 150; i++) FrameRates.Add(i);
            TimeBases = new List<double>();
            // Each step doubles the previous time base.
            TimeBases.Add(0.256);
            TimeBases.Add(0.512);
            TimeBases.Add(1.024);
            TimeBases.Add(2.048);
            TimeBases.Add(4.096);
        }

        public bool Compression
        {
            get => _compression;
            set
            {
                if (_compression != value)
                {
                    _compression = value;
                    RaisePropertyChanged("Compression");
                }
            }
        }

        public IList<int> FrameRates { get; }

        public int FrameRate
        {
            get => _frameRate;
            set
            {
                // A value outside the list, such as 10 or 151, is ignored without error and the
                // old rate stays.
                if (_frameRate != value && FrameRates.Contains(value))
                {
                    _frameRate = value;
                    RaisePropertyChanged("FrameRate");
                    // 60 makes the message visible and 61 hides it; it is re-evaluated only when
                    // the rate actually changes.
                    MessageVisible = ((value <= 60)) ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        public IList<double> TimeBases { get; }

        public double TimeBase
        {
            get => _timeBase;
            set
            {
                // Doubles are compared exactly, so only a value equal to a list entry, such as
                // 0.512, is accepted; 0.5 is ignored.
                if (_timeBase != value && TimeBases.Contains(value))
                {
                    _timeBase = value;
                    RaisePropertyChanged("TimeBase");
                }
            }
        }
        /// <summary>
        /// Starts collapsed and nothing in this class changes it, so its value comes only from
        /// outside callers.
        /// </summary>
        public Visibility TimeBaseVisibility
        {
            get { return _timeBaseVisibility; }
            set
            {
                if (_timeBaseVisibility == value)
                    return;
                _timeBaseVisibility = value;
                RaisePropertyChanged("TimeBaseVisibility");
            }
        }


        public Visibility MessageVisible
        {
            get { 
                return _MessageVisible; }
            set
            {
                if (_MessageVisible == value)
                    return;
                _MessageVisible = value;
                RaisePropertyChanged("MessageVisible");
            }
        }
    }
}
