/*
 * Models one pin row on the I/O page: its name, its chosen function, the option group that goes
 * with that function and a background brush keyed to the function. Setting Function replaces the
 * option group, so IoPageViewModel sets the function before filling in pull-high settings, then
 * reads the group again when it saves. SpecialIoViewModel adds visibility flags for the IR and
 * reset choices. PullHighOptionGroup holds the pull-high switch and resistor choice, while
 * EmptyOptionGroup stands for a function with no options.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Miviria.Config.Core;

namespace Miviria.Config.Ny4.ViewModel
{
    class IoViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts as a pull-high group, so a row has options before any Function is set.
        /// </summary>
        private OptionGroup _options = new PullHighOptionGroup();

        public string Name { get; set; }

        private Function _function;
        public Function Function
        {
            get { return _function; }
            set
            {
                if (_function != value)
                {
                    // A change replaces the option group with a fresh one, so earlier pull-high
                    // settings on the row are lost. An unlisted value throws before anything
                    // changes.
                    switch (value)
                    {
                        case Function.InputOutput:
                        case Function.Reset:
                            _options = new PullHighOptionGroup();
                            OnPropertyChanged("Options");
                            break;
                        case Function.IrTx:
                            _options = new EmptyOptionGroup();
                            OnPropertyChanged("Options");
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                    _function = value;
                    OnPropertyChanged("Function");
                    // BgBrush depends on the function, so its change is announced too.
                    OnPropertyChanged("BgBrush");
                }
            }
        }

        public OptionGroup Options
        {
            get { return _options; }
        }

        #region Background color

        /// <summary>
        /// Indexed by the numeric value of Function, so each Function value must stay within 0 to
        /// 5.
        /// </summary>
        private static readonly Brush[] BrushArray = new Brush[]
        {
            Brushes.CornflowerBlue,
            Brushes.Tomato,
            Brushes.Orange,
            Brushes.DarkCyan,
            Brushes.BlueViolet,
            Brushes.SpringGreen
        };

        public Brush BgBrush
        {
            get { return BrushArray[(int)_function]; }
        }

        #endregion
    }

    class SpecialIoViewModel : IoViewModel
    {
        private Visibility _irVisibility;

        /// <summary>
        /// Unlike Function, these setters notify even when the value is unchanged.
        /// </summary>
        public Visibility IrVisibility
        {
            get { return _irVisibility; }
            set
            {
                _irVisibility = value;
                OnPropertyChanged("IrVisibility");
            }
        }

        private Visibility _resetVisibility;

        public Visibility ResetVisibility
        {
            get { return _resetVisibility; }
            set
            {
                _resetVisibility = value;
                OnPropertyChanged("ResetVisibility");
            }
        }
    }

    class NormalIoViewModel : IoViewModel
    {
    }

    class OptionGroup : ViewModelBase
    {
    }

    /// <summary>
    /// Used for IrTx rows. IoPageViewModel skips pull-high reads and writes when a row's group is
    /// not a PullHighOptionGroup.
    /// </summary>
    class EmptyOptionGroup : OptionGroup
    {
    }

    /// <summary>
    /// Its setters notify on every set, whether the value changed or not.
    /// </summary>
    class PullHighOptionGroup : OptionGroup
    {
        private PullHighResistor _option;
        private bool _isPullHighEnable;

        public PullHighResistor Option
        {
            get { return _option; }
            set
            {
                _option = value;
                OnPropertyChanged("Option");
            }
        }

        public bool IsPullHighEnable
        {
            get { return _isPullHighEnable; }
            set
            {
                _isPullHighEnable = value;
                OnPropertyChanged("IsPullHighEnable");
            }
        }
    }
}
