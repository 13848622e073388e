/*
 * Models the IR wakeup options of an owning IRViewModel_NX1: whether wakeup is on, HW or SW
 * wakeup, which timer drives it, and the sleep, active and stabilization periods. Several
 * properties are computed from the owner's Carrier, Enabled and RX, so the constructor listens to
 * the owner and re-raises them. Toggling Enable or changing the wakeup type calls back into the
 * owner's Pins and Circuit, and the wakeup type and the timer index are coupled through the Timer
 * property.
 */
using System;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.ViewModel.Option.IR.NX1
{
    class IrWakeupViewModel : ViewModelBase
    {
        // CONSTRUCT

        public IrWakeupViewModel(IRViewModel_NX1 owner)
        {
            Owner = owner;

            // Maps owner property names to the derived properties here that depend on them, so
            // bindings refresh when the owner changes.
            owner.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "Carrier")
                {
                    RaisePropertyChanged("Visible");
                }
                else if (e.PropertyName == "Enabled")
                {
                    RaisePropertyChanged("Enable_Wakeup_Mode");
                    RaisePropertyChanged("Enable_RX");
                }
                else if (e.PropertyName == "Mode")
                {
                    RaisePropertyChanged("Enable_RX");
                }
            };
        }

        // PROPERTY

        private IRViewModel_NX1 Owner
        {
            get;
        }

        public bool Support
        {
            get;
            set;
        }

        public bool Visible
        {
            // Shown only when wakeup is supported and the owner's Carrier is non-zero.
            get { return Support && Owner.Carrier != 0; }
        }

        private bool _Enable;
        public bool Enable
        {
            get { return _Enable; }
            set
            {
                if (_Enable != value)
                {
                    // Runs only on an actual change; once the field is stored and notifications
                    // are raised, the owner's pin and circuit settings are recomputed through Pins
                    // and Circuit.
                    _Enable = value;
                    RaisePropertyChanged("Enable");
                    RaisePropertyChanged("Enable_Wakeup_Mode");
                    RaisePropertyChanged("Enable_RX");

                    // reset
                    Owner.Pins.SetWakeup();
                    Owner.Pins.SetPinEnable();
                    Owner.Circuit.Set_Wakeup_RX();
                }
            }
        }

        public bool Enable_RX
        {
            get { return Owner.Enabled && Enable && Owner.RX; }
        }

        public bool Enable_Wakeup_Mode
        {
            get { return Owner.Enabled && Enable; }
        }

        private int _SelectedIndex_Wakeup;
        public int SelectedIndex_Wakeup
        {
            get { return _SelectedIndex_Wakeup; }
            set
            {
                // HW wakeup (index 1) is refused while Support_HW_Wakeup is false and falls back
                // to index 0.
                if (value == 1 && !Support_HW_Wakeup)
                {
                    value = 0;
                }

                if (_SelectedIndex_Wakeup != value)
                {
                    _SelectedIndex_Wakeup = value;
                    RaisePropertyChanged("SelectedIndex_Wakeup");

                    // reset
                    Owner.Pins.SetWakeup();

                    // Switching to HW forces Timer3: the Timer setter sees index 1 and stores
                    // timer index 4. Leaving HW while Timer3 is chosen falls back to RTC (index
                    // 0); other timers are kept.
                    if (value == 1)
                    {
                        Timer = ActionTimer.Timer3;
                    }
                    else
                    {
                        if (Timer == ActionTimer.Timer3)
                        {
                            Timer = ActionTimer.RTC;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Defaults to true; setting it to false later does not move an index that is already 1.
        /// </summary>
        public bool Support_HW_Wakeup
        {
            get;
            set;
        } = true;

        private int _SelectedIndex_Timer;
        public int SelectedIndex_Timer
        {
            get { return _SelectedIndex_Timer; }
            set
            {
                if (_SelectedIndex_Timer != value)
                {
                    _SelectedIndex_Timer = value;
                    RaisePropertyChanged("SelectedIndex_Timer");
                }
            }
        }

        public bool SupportTimer0
        {
            get;
            set;
        }

        public bool SupportTimer1
        {
            get;
            set;
        }

        public bool SupportTimer2
        {
            get;
            set;
        }

        public Core.Project.IrWakeupType Type
        {
            // Index 1 maps to HW (carrier) and every other index maps to SW (pulse).
            get { return SelectedIndex_Wakeup == 1 ? Core.Project.IrWakeupType.HW : Core.Project.IrWakeupType.SW; }
            set { SelectedIndex_Wakeup = value == Core.Project.IrWakeupType.HW ? 1 : 0; }
        }

        public ActionTimer Timer
        {
            get
            {
                   // Index 1 is Timer0, 2 is Timer1, 3 is Timer2 and 4 is Timer3; 0 or any other
                   // index is RTC.
                   return SelectedIndex_Timer == 1 ? ActionTimer.Timer0 :
                           SelectedIndex_Timer == 2 ? ActionTimer.Timer1 :
                           SelectedIndex_Timer == 3 ? ActionTimer.Timer2 :
                           SelectedIndex_Timer == 4 ? ActionTimer.Timer3 :
                           ActionTimer.RTC;
            }

            set
            {
                // The requested timer is stored only if it is allowed. With HW wakeup the result
                // is always 4 (Timer3); otherwise an unsupported timer, RTC or Timer3 gives 0.
                // Example: SW wakeup, value Timer1, SupportTimer1 false gives 0, so Timer reads
                // back as RTC.
                SelectedIndex_Timer = SelectedIndex_Wakeup == 1 && Support_HW_Wakeup ? 4 :
                                      value == ActionTimer.Timer0 && SupportTimer0 ? 1 :
                                      value == ActionTimer.Timer1 && SupportTimer1 ? 2 :
                                      value == ActionTimer.Timer2 && SupportTimer2 ? 3 :
                                      0;
            }
        }

        private SleepPeriodViewModel _Sleep;
        public SleepPeriodViewModel Sleep
        {
            // Created on first access; its constructor takes its range from the current Timer
            // before the initial 500 is clamped into that range.
            get { return _Sleep ?? (_Sleep = new SleepPeriodViewModel(this) { Value = 500 }); }
        }

        private ActivePeriodViewModel _Active;
        public ActivePeriodViewModel Active
        {
            // Default of 4000 us for the active period, and 1000 us for stabilization below, both
            // inside the 31 to 1999984 range.
            get { return _Active ?? (_Active = new ActivePeriodViewModel() { Value = 4000  }); }
        }

        private ActivePeriodViewModel _Stabilization;
        public ActivePeriodViewModel Stabilization
        {
            get { return _Stabilization ?? (_Stabilization = new ActivePeriodViewModel() { Value = 1000 }); }
        }
    }
}
