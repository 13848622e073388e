/*
 * Holds the NX1 action dialog's settings: time base, frame rate, action timer, compression, a
 * hardware PWM frame rate chosen from two values, and the PWM pins offered for selection. The time
 * base decides which frame rates are allowed. Changing the time base resets FrameRate to that
 * base's default through the clamping in the FrameRate setter. The caller sets the Support flags,
 * which limit the timer choice; an unsupported or FIRST choice falls back to the highest-ranked
 * supported timer. The foreground brushes draw a timer in blue when no higher-ranked timer is
 * supported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Quaneno.Gui.Wpf;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.ViewModel.QIOTable.NX1;
using GalaSoft.MvvmLight.CommandWpf;
using System.Collections.ObjectModel;

namespace Quaneno.QCode.Wpf.ViewModel.ActionOption
{
    public class NX1ActionViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region 变量

        /// <summary>
        /// Allowed frame rates for each time base; the FrameRate setter replaces any value outside
        /// the active list with that base's default.
        /// </summary>
        private readonly int[] FrameRate_1ms = { 20, 25, 40, 50, 100, 125 };
        private readonly int[] FrameRate_025ms = { 20, 25, 32, 40, 50, 80, 100, 125 };
        private readonly int[] FrameRate_0625ms = { 64, 80, 100, 125, 128, 160 };
        private bool _compression = false;
        /// <summary>
        /// The default of 80 is in the QC_25us list, which matches the default time base.
        /// </summary>
        private int _frameRate = 80;
        private Quaneno.QCode.Core.TimeBaseMode _timeBase = TimeBaseMode.QC_25us;
        private Quaneno.QCode.Core.ActionTimer _timer = ActionTimer.TIMER1;
        private ActionTimer _DefaultTimer;
        private bool _Support_0_0625ms = false;
        private Visibility _MessageVisible = Visibility.Collapsed;
        private int _PWM_Frame_Rate_SelectIndex;
        private ObservableCollection<PwmPinModel> _PinCollection = new ObservableCollection<PwmPinModel>();

        #endregion

        #region 公共
        public ICommand OKCommand { get; } = new RelayCommand<Window>(w => { w.DialogResult = true; });

        public bool Compression
        {
            get { return _compression; }
            set
            {
                if (_compression != value)
                {
                    _compression = value;
                    this.RaisePropertyChanged("Compression");
                }
            }
        }

        /// <summary>
        /// Clamping happens before the change check: a rate outside the active list becomes 100
        /// under F_1_000 and 80 otherwise, so setting 0 selects the default. The message shows at
        /// 60 or below, for example at 50, and is hidden at 80; it is updated only when the rate
        /// actually changes.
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
            // Requires Support_0_0625ms as well as the F_0_0625 time base.
            get { return TimeBase == TimeBaseMode.F_0_0625 && Support_0_0625ms; }
        }

        /// <summary>
        /// Static, so all instances share it; F_0_0625 is accepted as a time base only after
        /// Support_0_0625ms has added it here.
        /// </summary>
        private static IList<Quaneno.QCode.Core.TimeBaseMode> TimeBaseList { get; } = new List<Quaneno.QCode.Core.TimeBaseMode>
        {
            TimeBaseMode.QC_25us,
            TimeBaseMode.F_1_000,
        };

        public Quaneno.QCode.Core.TimeBaseMode TimeBase
        {
            get { return _timeBase; }
            set
            {
                // A value not in TimeBaseList is ignored and the current time base is kept.
                if (_timeBase != value && TimeBaseList.Contains(value))
                {
                    _timeBase = value;
                    this.RaisePropertyChanged("TimeBase");
                    this.RaisePropertyChanged("FrameRate_1ms_Enabled");
                    this.RaisePropertyChanged("FrameRate_025ms_Enabled");
                    this.RaisePropertyChanged("FrameRate_0625ms_Enabled");
                    // 0 is in no frame-rate list, so this resets FrameRate to the new base's
                    // default; for example, switching to F_1_000 gives 100.
                    this.FrameRate = 0;
                }
            }
        }

        /// <summary>
        /// The stored choice is read through the Support flags: a stored TIMER2, PWMA or PWMB that
        /// is not supported reads as DefaultTimer, so flags set after the choice still take effect.
        /// </summary>
        public Quaneno.QCode.Core.ActionTimer Timer
        {
            get
            {
                if (!SupportTimer2 && _timer == Quaneno.QCode.Core.ActionTimer.TIMER2)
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
                    // FIRST is never stored; it is replaced by DefaultTimer at the moment of
                    // setting.
                    _timer = value == ActionTimer.FIRST ? DefaultTimer : value;
                    this.RaisePropertyChanged("Timer");
                }
            }
        }

        /// <summary>
        /// Ranks PWMB, then PWMA, then TIMER2, then TIMER1, and picks the first supported one. Once
        /// the cached value differs from FIRST it is no longer recomputed, so Support flags changed
        /// after that do not affect it.
        /// </summary>
        private Quaneno.QCode.Core.ActionTimer DefaultTimer
        {
            get
            {
                if (_DefaultTimer == ActionTimer.FIRST)
                {
                    _DefaultTimer = SupportPWMB ? ActionTimer.PWMB
                        : SupportPWMA ? ActionTimer.PWMA
                        : SupportTimer2 ? ActionTimer.TIMER2
                        : ActionTimer.TIMER1;
                }
                return _DefaultTimer;
            }
        }

        /// <summary>
        /// Blue when no higher-ranked timer is supported; for example, with only SupportTimer2 set,
        /// Timer1 is black and Timer2 is blue.
        /// </summary>
        public Brush ForegroundBrush_Timer1
        {
            get
            {
                return (SupportTimer2 || SupportPWMA || SupportPWMB) ? Brushes.Black : Brushes.Blue;
            }
        }



        /// <summary>
        /// The Support flags are plain properties with no change notification; the brushes and
        /// Timer read them each time they are evaluated.
        /// </summary>
        public bool SupportTimer2 { get; set; }

        public Brush ForegroundBrush_Timer2
        {
            get
            {
                return (SupportPWMA || SupportPWMB) ? Brushes.Black : Brushes.Blue;
            }
        }

        public bool SupportPWMA { get; set; }
        public Brush ForegroundBrush_PWMA
        {
            get
            {
                return SupportPWMB ? Brushes.Black : Brushes.Blue;
            }
        }

        public bool SupportPWMB { get; set; }

        /// <summary>
        /// Unlike the other brushes, this one is blue only when its own timer, PWMB, is supported.
        /// </summary>
        public Brush ForegroundBrush_PWMB
        {
            get
            {
                return SupportPWMB ? Brushes.Blue : Brushes.Black;
            }
        }

        /// <summary>
        /// Turning support on appends F_0_0625 to the static TimeBaseList, so that time base
        /// becomes selectable for every instance from then on; turning it off removes nothing.
        /// </summary>
        public bool Support_0_0625ms { get => _Support_0_0625ms; set { if (_Support_0_0625ms != value) { _Support_0_0625ms = value; if (_Support_0_0625ms) TimeBaseList.Add(TimeBaseMode.F_0_0625); } } }

        public string Message { get; } = Quaneno.QCode.Wpf.MessageService.GetMessage(Messages.超过60Hz后有部分频率取整_请查看三角波可设定帧率一览表);
        public Visibility MessageVisible { get => _MessageVisible; set { if (_MessageVisible != value) { _MessageVisible = value; RaisePropertyChanged("MessageVisible"); } } }

        /// <summary>
        /// Hardware PWM frame rates selected by index; PWM_FrameRate_SelectIndex starts at 0, which
        /// is 7812.
        /// </summary>
        public IList<int> PWMW_FrameRateList { get; } = new List<int>
        {
            7812,
            62500
        };

        public int PWM_FrameRate_SelectIndex
        {
            get
            {
                return _PWM_Frame_Rate_SelectIndex;
            }

            set
            {
                // An index not below the list count is rejected; for example, 2 is ignored for
                // this two-entry list.
                if (_PWM_Frame_Rate_SelectIndex != value && value < this.PWMW_FrameRateList.Count)
                {
                    _PWM_Frame_Rate_SelectIndex = value;
                    RaisePropertyChanged("PWM_FrameRate_SelectIndex");
                }
            }
        }

        public int HW_PWM_FrameRate
        {
            get
            {
                return PWMW_FrameRateList[PWM_FrameRate_SelectIndex];
            }
            // Stores a rate as its index, so 62500 selects index 1; rates not in the list are
            // ignored.
            set
            {
                if (PWMW_FrameRateList.Contains(value))
                {
                    PWM_FrameRate_SelectIndex = PWMW_FrameRateList.IndexOf(value);
                }
            }
        }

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

        public bool PWM_Pin_Enabled
        {
            // True when the collection holds at least one pin.
            get { return PinCollection.Count > 0; }
        }

        /// <summary>
        /// Appends a pin with its signal name and initial checked state; bound lists follow through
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
        #endregion

        public NX1ActionViewModel()
        {

        }

    }
}
