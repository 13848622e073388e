/*
 * Backs a voice-output dialog whose selectors bind to plain integer indexes. Each typed property
 * reads and writes through those indexes, so its change notifications come from the index setters.
 * Changing Mode also announces CurrentEnabled and RampEnabled, which disable controls that do not
 * apply to that mode. SupportDAC restricts the output mode to PWM whenever VoiceOutput is read or
 * written. The OK command sets DialogResult true on the dialog window.
 */
using Quaneno.QCode.Core;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.Option.VoiceOutput
{
    /// <summary>
    /// View model for the IxbeZo dialog. Mode, Ramp, Current, Quality and BuzzerIndex are selector
    /// indexes, and the typed properties below translate them to and from core enums.
    /// </summary>
    class IxbeZoVoiceOutputViewModel : ViewModelBase
    {
        /// <summary>
        /// 0 maps to Pwm, 1 to Dac and 2 to PwmAndDac through VoiceOutput.
        /// </summary>
        int _Mode = 0;
        /// <summary>
        /// Starts at 0, which RampUpDown reads as true because only 1 means off.
        /// </summary>
        int _ramp = 0;
        int _Current = 0;
        int _Quality = 0;
        int _BuzzerIndex = 0;

        private ICommand _OKCommand;

        public int Mode
        {
            get { return _Mode; }
            set
            {
                if (_Mode != value)
                {
                    _Mode = value;
                    RaisePropertyChanged(nameof(Mode));
                    RaisePropertyChanged(nameof(CurrentEnabled));
                    RaisePropertyChanged(nameof(RampEnabled));
                }
            }
        }
        public bool CurrentEnabled
        {
            get
            {
                // Disabled only in mode 1, which VoiceOutput maps to Dac.
                return Mode != 1;
            }
        }

        public bool RampEnabled
        {
            get
            {
                // Disabled only in mode 0, which VoiceOutput maps to Pwm.
                return Mode != 0;
            }
        }
        public int Ramp
        {
            get { return _ramp; }
            set
            {
                if (_ramp != value)
                {
                    _ramp = value;
                    RaisePropertyChanged(nameof(Ramp));
                }
            }
        }
        public int Current
        {
            get { return _Current; }
            set
            {
                if (_Current != value)
                {
                    _Current = value;
                    RaisePropertyChanged(nameof(Current));
                }
            }
        }
        public int Quality
        {
            get { return _Quality; }
            set
            {
                if (_Quality != value)
                {
                    _Quality = value;
                    RaisePropertyChanged(nameof(Quality));
                }
            }
        }
        public int BuzzerIndex
        {
            get { return _BuzzerIndex; }
            set
            {
                if (_BuzzerIndex != value)
                {
                    _BuzzerIndex = value;
                    RaisePropertyChanged(nameof(BuzzerIndex));
                }
            }
        }

        /// <summary>
        /// Defaults to true. It is checked only inside VoiceOutput, not when Mode is set directly.
        /// </summary>
        public bool SupportDAC { get; set; } = true;

        public VoiceOutputMode VoiceOutput
        {
            get
            {
                // Without DAC support the result is Pwm whatever Mode holds. For example, Mode 2
                // reads as PwmAndDac only when SupportDAC is true.
                if (SupportDAC)
                {
                    return Mode == 2 ? VoiceOutputMode.PwmAndDac : (Mode == 1 ? VoiceOutputMode.Dac : VoiceOutputMode.Pwm);

                }
                return VoiceOutputMode.Pwm;
            }
            set
            {
                if (SupportDAC)
                {
                    Mode = value == VoiceOutputMode.PwmAndDac ? 2 : (value == VoiceOutputMode.Dac ? 1 : 0);
                }
                else
                {
                    // Without DAC support every value written forces mode 0.
                    Mode = 0;
                }
            }
        }

        public bool RampUpDown
        {
            // Ramp 1 means off. Writing true stores 2 rather than 0, so after any write Ramp holds
            // either 1 or 2.
            get { return Ramp != 1; }
            set { Ramp = !value ? 1 : 2; }
        }

        public PwmCurrentMode PwmCurrent
        {
            // 0, 1 and 2 map to Normal, Large and Ultra. Any other index reads as Normal, and any
            // other enum value written stores 0.
            get { return Current == 2 ? PwmCurrentMode.Ultra : (Current == 1 ? PwmCurrentMode.Large : PwmCurrentMode.Normal); }
            set { Current = value == PwmCurrentMode.Ultra ? 2 : value == PwmCurrentMode.Large ? 1 : 0; }
        }

        public PwmQualityMode PwmQuality
        {
            // Only index 1 means Good.
            get { return Quality == 1 ? PwmQualityMode.Good : PwmQualityMode.Normal; }
            set { Quality = value == PwmQualityMode.Good ? 1 : 0; }
        }

        public bool Buzzer
        {
            get { return BuzzerIndex == 1; }
            set { BuzzerIndex = value ? 1 : 0; }
        }

        public ICommand OKCommand
        {
            get
            {
                // Created once and cached. Running it sets DialogResult true on the Window passed
                // as the command parameter.
                return _OKCommand = _OKCommand ??
                  new RelayCommand<Window>(w =>
                  {
                      w.DialogResult = true;
                  });
            }
        }
    }
}
