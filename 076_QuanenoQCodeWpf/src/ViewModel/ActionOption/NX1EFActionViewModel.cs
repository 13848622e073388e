/*
 * Holds the NX1EF action dialog's settings: time base, frame rate, action timer, a hardware PWM
 * frame rate chosen from two values, and the PWM pins offered for selection. The time base picks
 * the list of allowed frame rates. A time-base change resets the rate to that list's default
 * through the clamping in the FrameRate setter. All three time bases are always selectable here.
 * The timer choice includes TIMER3, and an unsupported or FIRST choice falls back to DefaultTimer.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.ViewModel.QIOTable.NX1;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.ActionOption
{
    public class NX1EFActionViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region 变量

        /// <summary>
        /// Allowed frame rates for each time base; FrameRate replaces a value outside the active
        /// list with a default.
        /// </summary>
        private readonly int[] FrameRate_1ms = { 20, 25, 40, 50, 100, 125 };
        private readonly int[] FrameRate_025ms = { 20, 25, 32, 40, 50, 80, 100, 125 };
        private readonly int[] FrameRate_0625ms = { 64, 80, 100, 125, 128, 160 };

        private int _frameRate = 80;
        private Quaneno.QCode.Core.TimeBaseMode _timeBase = TimeBaseMode.QC_25us;
        private Quaneno.QCode.Core.ActionTimer _timer = ActionTimer.TIMER1;
        private ActionTimer _DefaultTimer;
        private Visibility _MessageVisible = Visibility.Collapsed;
        private int _PWM_Frame_Rate_SelectIndex;
        #endregion

        #region 公共


        /// <summary>
        /// Clamping happens before the change check: 60 under F_0_0625 is not listed and becomes
        /// 80, and 0 under F_1_000 becomes 100. The message shows for rates of 60 or below and is
        /// updated only when the rate changes.
        /// </summary>
        public int FrameRate
        {
            get
            {
                return (_frameRate);
            }
            set
            {
                if (FrameRate_1ms_Enabled)
                {
                    if (!FrameRate_1ms.Contains(value))
                        value = 100;
                }
                else if (FrameRate_0625ms_Enabled)
                {
                    if (!FrameRate_0625ms.Contains(value))
                        value = 80;
                }
                else
                {
                    if (!FrameRate_025ms.Contains(value))
                        value = 80;
                }

                if (_frameRate != value)
                {
                    _frameRate = value;
                    this.RaisePropertyChanged("FrameRate");
                    MessageVisible = value <= 60 ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        public bool FrameRate_1ms_Enabled
        {
            get { return TimeBase == TimeBaseMode.F_1_000; }
        }

        public bool FrameRate_025ms_Enabled
        {
            get { return TimeBase == TimeBaseMode.QC_25us; }
        }

        public bool FrameRate_0625ms_Enabled
        {
            // Depends only on the time base, since F_0_0625 is always in TimeBaseList here.
            get { return TimeBase == TimeBaseMode.F_0_0625; }
        }

        /// <summary>
        /// A static list of three entries; the TimeBase setter ignores any time base outside it.
        /// </summary>
        private static IList<Quaneno.QCode.Core.TimeBaseMode> TimeBaseList { get; } = new List<Quaneno.QCode.Core.TimeBaseMode>
        {
TimeBaseMode.F_0_0625,
            TimeBaseMode.QC_25us,
            TimeBaseMode.F_1_000,
        };

        public Quaneno.QCode.Core.TimeBaseMode TimeBase
        {
            get { return _timeBase; }
            set
            {
                if (_timeBase != value && TimeBaseList.Contains(value))
                {
                    _timeBase = value;
                    this.RaisePropertyChanged("TimeBase");
                    this.RaisePropertyChanged("FrameRate_1ms_Enabled");
                    this.RaisePropertyChanged("FrameRate_025ms_Enabled");
                    this.RaisePropertyChanged("FrameRate_0625ms_Enabled");
                    // 0 is in no list, so FrameRate falls back to the new base's default, for
                    // example 80 for F_0_0625.
                    this.FrameRate = 0;
                }
            }
        }

        /// <summary>
        /// Reads the stored choice through the Support flags: a stored TIMER2, TIMER3, PWMA or PWMB
        /// that is not supported reads as DefaultTimer.
        /// </summary>
        public Quaneno.QCode.Core.ActionTimer Timer
        {
            get
            {
                if (!SupportTimer2 && _timer == Quaneno.QCode.Core.ActionTimer.TIMER2)
                    return DefaultTimer;

                if (!SupportTimer3 && _timer == Quaneno.QCode.Core.ActionTimer.TIMER3)
                    return DefaultTimer;

                if (!SupportPWMA && _timer == Quaneno.QCode.Core.ActionTimer.PWMA)
                    return DefaultTimer;

                if (!SupportPWMB && _timer == Quaneno.QCode.Core.ActionTimer.PWMB)
                    return DefaultTimer;

                return _timer;
            }
            set
            {
                if (_timer != value)
                {
                    // FIRST is resolved to DefaultTimer when set, so it is never stored.
                    _timer = value == ActionTimer.FIRST ? DefaultTimer : value;
                    this.RaisePropertyChanged("Timer");
                }
            }
        }

        /// <summary>
        /// Picks PWMB, then PWMA, then TIMER3, then TIMER2, and otherwise TIMER1. Once the cached
        /// value differs from FIRST it is not recomputed, so later changes to the Support flags do
        /// not affect it.
        /// </summary>
        public Quaneno.QCode.Core.ActionTimer DefaultTimer
        {
            get
            {
                if (_DefaultTimer == ActionTimer.FIRST)
                {
                    _DefaultTimer = SupportPWMB ? ActionTimer.PWMB
                        : SupportPWMA ? ActionTimer.PWMA
                        : SupportTimer3 ? ActionTimer.TIMER3
                        : SupportTimer2 ? ActionTimer.TIMER2
                        : ActionTimer.TIMER1;
                }
                return _DefaultTimer;
            }
        }

        /// <summary>
        /// Plain flags with no change notification; Timer reads them on every get.
        /// </summary>
        public bool SupportTimer2 { get; set; }
        public bool SupportTimer3 { get; set; }
        public bool SupportPWMA { get; set; }
        public bool SupportPWMB { get; set; }

        public string Message { get; } = Quaneno.QCode.Wpf.MessageService.GetMessage(Messages.超过60Hz后有部分频率取整_请查看三角波可设定帧率一览表);
        public Visibility MessageVisible
        {
            get { return _MessageVisible; }
            set
            {
                if (_MessageVisible != value)
                {
                    _MessageVisible = value;
                    RaisePropertyChanged("MessageVisible");
                }
            }
        }

        public IList<int> PWMW_FrameRateList { get; } = new List<int>
        {
            7812,
            62500
        };

        /// <summary>
        /// Rejects an index that is not below the list count, for example 2 for this two-entry
        /// list.
        /// </summary>
        public int PWM_FrameRate_SelectIndex
        {
            get { return _PWM_Frame_Rate_SelectIndex; }
            set
            {
                if (_PWM_Frame_Rate_SelectIndex != value && value < this.PWMW_FrameRateList.Count)
                {
                    _PWM_Frame_Rate_SelectIndex = value;
                    RaisePropertyChanged("PWM_FrameRate_SelectIndex");
                }
            }
        }

        /// <summary>
        /// Returns the rate at the selected index, 7812 at the default index 0. Setting stores a
        /// rate as its index, so 62500 gives 1, and unlisted rates are ignored.
        /// </summary>
        public int HW_PWM_FrameRate
        {
            get
            {
                return PWMW_FrameRateList[PWM_FrameRate_SelectIndex];
            }
            set
            {
                if (PWMW_FrameRateList.Contains(value))
                {
                    PWM_FrameRate_SelectIndex = PWMW_FrameRateList.IndexOf(value);
                }
            }
        }

        ObservableCollection<PwmPinModel> _PinCollection = new ObservableCollection<PwmPinModel>();
        public ObservableCollection<PwmPinModel> PinCollection
        {
            get { return _PinCollection; }
            set
            {
                if (_PinCollection != value)
                {
                    _PinCollection = value;
                    RaisePropertyChanged("PinCollection");
                }
            }
        }

        /// <summary>
        /// True when the pin collection holds at least one pin.
        /// </summary>
        public bool PWM_Pin_Enabled
        {
            get { return PinCollection.Count > 0; }
        }

        /// <summary>
        /// Appends a pin with its signal name and initial checked state; bound views follow through
        /// the ObservableCollection.
        /// </summary>
        public void AddPin(IoPin pin, string signal, bool check)
        {
            PinCollection.Add(new PwmPinModel
            {
                Pin = pin,
                Signal = signal,
                Checked = check,
            });
        }


        /// <summary>
        /// OK sets DialogResult to true on the window passed as the command parameter.
        /// </summary>
        public ICommand OKCommand { get; } = new GalaSoft.MvvmLight.CommandWpf.RelayCommand<Window>(w => { w.DialogResult = true; });

        #endregion

        /// <summary>
        /// NX1
        /// </summary>
        public NX1EFActionViewModel()
        {

        }
    }
}
