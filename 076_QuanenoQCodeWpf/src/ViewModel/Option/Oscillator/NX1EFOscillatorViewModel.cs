/*
 * Backs an oscillator options dialog. It holds sleep, touch, standby and low-voltage-reset choices
 * and a high-clock selection drawn from the clock list passed to the constructor, and raises
 * change notifications for bound controls. Several properties are coupled. Turning TouchMode on
 * pushes Sleep to Halt_Touch through the Sleep setter, and NormalMode is always the inverse of
 * TouchMode. StandbyMode is checked whenever Sleep is assigned. HighClock and LVR_Halt are views
 * over stored values, so bindings can use either form.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Core;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;

namespace Quaneno.QCode.Wpf.ViewModel.Option.Oscillator
{
    public class NX1EFOscillatorViewModel : ViewModelBase
    {
        /// <summary>
        /// Setting DialogResult on a window opened with ShowDialog closes it and makes ShowDialog
        /// return true. The window comes in as the command parameter.
        /// </summary>
        public ICommand OKCommand { get; } = new RelayCommand<System.Windows.Window>((w) =>
         {
             w.DialogResult = true;
         });

        public NX1EFOscillatorViewModel(IList<ClockMode> clocks)
        {
            Clocks = clocks;
        }

        private Quaneno.QCode.Core.SleepMode _sleep = Quaneno.QCode.Core.SleepMode.AllOff;
        public Quaneno.QCode.Core.SleepMode Sleep
        {
            get
            {
                return _sleep;
            }
            set
            {
                if (_sleep != value)
                {
                    // The equality check above compares the requested value, not the adjusted one.
                    // So assigning RTC while StandbyMode is off and Sleep is already AllOff still
                    // reaches this point, stores AllOff again and raises a notification that makes
                    // bindings re-read AllOff.
                    var temp = value;

                    // RTC is turned into AllOff while StandbyMode is off; turning StandbyMode on
                    // later does not restore it.
                    if (StandbyMode == false && value == Quaneno.QCode.Core.SleepMode.RTC)
                    {
                        temp = Quaneno.QCode.Core.SleepMode.AllOff;
                    }
                    _sleep = temp;

                    RaisePropertyChanged(nameof(Sleep));
                }
            }
        }

        private bool _TouchMode;
        public bool TouchMode
        {
            get
            {
                return _TouchMode;
            }
            set
            {
                if (_TouchMode != value)
                {
                    _TouchMode = value;

                    RaisePropertyChanged(nameof(TouchMode));
                    // NormalMode is computed from TouchMode and has no setter, so it is notified
                    // here whenever TouchMode changes.
                    RaisePropertyChanged(nameof(NormalMode));

                    // Turning touch mode on forces Halt_Touch sleep; turning it off leaves Sleep as it
                    // was.
                    if (value == true)
                    {
                        // This goes through the Sleep setter, so nothing happens and no
                        // notification is raised if Sleep already equals Halt_Touch.
                        Sleep = Quaneno.QCode.Core.SleepMode.Halt_Touch;
                    }
                }
            }
        }

        private bool _StandbyMode;
        public bool StandbyMode
        {
            get
            {
                return _StandbyMode;
            }
            set
            {
                if (_StandbyMode != value)
                {
                    _StandbyMode = value;

                    RaisePropertyChanged(nameof(StandbyMode));

                }
            }
        }

        public bool NormalMode => !TouchMode;

        /// <summary>
        /// The LVR_Halt setter writes only 1 or 2 here. The field starts at 1, so LVR_Halt starts
        /// true.
        /// </summary>
        private int _LVR_Halt_Option = 1;
        public int LVR_Halt_Option
        {
            get
            {
                return _LVR_Halt_Option;
            }
            set
            {
                if (_LVR_Halt_Option != value)
                {
                    _LVR_Halt_Option = value;

                    RaisePropertyChanged(nameof(LVR_Halt_Option));
                }
            }
        }

        public bool LVR_Halt
        {
            get
            {
                // Only the value 1 reads as true; any other stored number, such as 2 or 0, reads
                // as false.
                return LVR_Halt_Option == 1;
            }
            set
            {
                // The notification comes from the LVR_Halt_Option setter, under that property's
                // name.
                LVR_Halt_Option = value == true ? 1 : 2;
            }
        }

        public IList<ClockMode> Clocks
        {
            get; set;
        }

        /// <summary>
        /// Searches the clock list on every read.
        /// </summary>
        public bool Enabled_48MHz => Clocks.Contains(ClockMode.C_48MHz);

        public Brush Foreground_40MHz
        {
            get
            {
                // Blue when the list lacks C_48MHz, black otherwise.
                if (Enabled_48MHz == false)
                {
                    return Brushes.Blue;
                }
                return Brushes.Black;
            }
        }

        public ClockMode HighClock
        {
            get
            {
                return Clocks[SelectedIndex_HighClock];
            }
            set
            {
                // A value missing from Clocks falls back to the last entry. With three clocks, an
                // unknown value selects index 2; with an empty list the index becomes -1.
                this.SelectedIndex_HighClock = Clocks.Contains(value) ? Clocks.IndexOf(value) : Clocks.Count - 1;

            }
        }

        /// <summary>
        /// Starts at -1, meaning nothing is selected until HighClock or this index is assigned. The
        /// HighClock getter indexes Clocks with this value.
        /// </summary>
        private int _SelectedIndex_HighClock = -1;
        public int SelectedIndex_HighClock
        {
            get
            {
                return _SelectedIndex_HighClock;
            }
            set
            {
                if (_SelectedIndex_HighClock != value)
                {
                    _SelectedIndex_HighClock = value;

                    RaisePropertyChanged(nameof(SelectedIndex_HighClock));
                }
            }
        }
    }
}
