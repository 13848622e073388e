/*
 * Represents one pin row whose Options group follows its Function. Changing Function swaps in the
 * group that suits the new function, and IsSupportOpenDrain chooses between OpenDrain and
 * LargeSink groups for InputOutput pins. BgBrush picks a colour by the integer value of the
 * current function. Each change that alters Options, Function or BgBrush raises the matching
 * property change.
 */
using System;
using System.Windows.Media;

using Miviria.Config.Core;

namespace Miviria.Config.Ny5.ViewModel
{
    internal class IoViewModel : ViewModelBase
    {
        /// <summary>
        /// This starts at the enum's zero value, while Options starts as an OpenDrainOptionGroup
        /// until Function or IsSupportOpenDrain replaces it.
        /// </summary>
        protected Function _function;
        private bool _isSupportOpenDrain;

        public string Name { get; set; }

        public Function Function
        {
            get { return _function; }
            set
            {
                // Assigning the current function does nothing, so the existing Options and their
                // settings are kept.
                if (_function != value)
                {
                    switch (value)
                    {
                        case Function.InputOutput:
                            if (IsSupportOpenDrain)
                                _options = new OpenDrainOptionGroup();
                            else
                                _options = new LargeSinkOptionGroup();
                            OnPropertyChanged("Options");
                            break;
                        case Function.Input:
                        case Function.Reset:
                            // Moving between Input and Reset keeps the existing
                            // FloatingOptionGroup and its chosen option. Output and IrTx likewise
                            // share a LowHighOptionGroup.
                            if (!(_function == Function.Input || _function == Function.Reset))
                            {
                                _options = new FloatingOptionGroup();
                                OnPropertyChanged("Options");
                            }
                            break;
                        case Function.Output:
                        case Function.IrTx:
                            if (!(_function == Function.Output || _function == Function.IrTx))
                            {
                                _options = new LowHighOptionGroup();
                                OnPropertyChanged("Options");
                            }
                            break;
                        case Function.ExtOsc:
                            _options = new EmptyOptionGroup();
                            OnPropertyChanged("Options");
                            break;
                        default:
                            // An unknown value throws before _function changes, so the view model
                            // keeps its previous state.
                            throw new ArgumentOutOfRangeException();
                    }
                    _function = value;
                    OnPropertyChanged("Function");
                    // BgBrush is computed from _function, so it is announced here too.
                    OnPropertyChanged("BgBrush");
                }
            }
        }

        public bool IsSupportOpenDrain
        {
            get { return _isSupportOpenDrain; }
            set
            {
                // The group is rebuilt even when value is unchanged, which resets the current
                // InputOutput option settings.
                if (_function == Function.InputOutput)
                {
                    if (value)
                        _options = new OpenDrainOptionGroup();
                    else
                        _options = new LargeSinkOptionGroup();

                    OnPropertyChanged("Options");
                }
                if (_isSupportOpenDrain != value)
                {
                    _isSupportOpenDrain = value;
                }
            }
        }


        private OptionGroup _options = new OpenDrainOptionGroup();
        public OptionGroup Options
        {
            get { return _options; }
        }

        /// <summary>
        /// BgBrush indexes this array with (int)_function, so only Function values from 0 to 5 have
        /// a colour.
        /// </summary>
        private static Brush[] BrushArray = new Brush[] {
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
    }

    /// <summary>
    /// These subclasses add no members; they only record whether the pin was special, oscillator or
    /// normal when Load created it.
    /// </summary>
    class SpecialIoViewModel : IoViewModel
    {
    }

    class OscillatorIoViewModel : IoViewModel
    {
    }

    class NormalIoViewModel : IoViewModel
    {
    }
}
