/*
 * Backs a voice-output dialog with a PWM or DAC output choice and speaker, ramp, amplifier,
 * shutdown and interpolation settings. Current, impedance and interpolation setters ignore values
 * outside fixed lists. Pin is kept inside Pins whenever that list is set. Reading VoiceOutput
 * normalizes the stored mode using DefaultVoiceOutput and SupportDAC, so both should be assigned
 * before bindings first read it. Pins should likewise be set before Pin. The OK command sets
 * DialogResult true on the dialog window.
 */
using Quaneno.QCode.Core;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.Option.VoiceOutput
{
    class NX1EFVoiceOutputViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds whatever was last written. The getter replaces anything other than Pwm or Dac.
        /// </summary>
        private Quaneno.QCode.Core.VoiceOutputMode _VoiceOutput;
        private Quaneno.QCode.Core.PwmCurrentMode _PwmCurrent;
        /// <summary>
        /// Starts at 8, which is in Impedances.
        /// </summary>
        private int _SpeakerImpedance = 8;
        private int _RampUp = 8;
        private int _RampDown = 4;
        private bool _ExtAMP = false;
        private IoPin _Pin;
        private int _WakeUp = 30;
        private int _ShutDown = 10;
        /// <summary>
        /// Starts at 16, which is in InterpolationItems.
        /// </summary>
        private int _Interpolation = 16;
        private ICommand _OKCommand;


        /// <summary>
        /// Used by the VoiceOutput getter when the stored mode is neither Pwm nor Dac.
        /// </summary>
        public VoiceOutputMode DefaultVoiceOutput { get; set; } = VoiceOutputMode.Pwm;

        public bool PWM
        {
            get
            {
                // Reads through VoiceOutput, so the normalization there applies.
                return VoiceOutput == VoiceOutputMode.Pwm;
            }
        }

        public bool DAC
        {
            get { return VoiceOutput == VoiceOutputMode.Dac; }
        }

        public bool SupportDAC
        {
            // Plain property with no notification. When false, every VoiceOutput read overwrites
            // the stored mode with Pwm.
            get; set;
        }

        public Quaneno.QCode.Core.VoiceOutputMode VoiceOutput
        {
            get
            {
                // Reading writes the field without raising a notification. For example, stored
                // PwmAndDac with DefaultVoiceOutput Dac becomes Dac, and with SupportDAC false it
                // becomes Pwm.
                if (_VoiceOutput != VoiceOutputMode.Pwm && _VoiceOutput != VoiceOutputMode.Dac)
                {
                    _VoiceOutput = DefaultVoiceOutput;
                }
                if (!SupportDAC) _VoiceOutput = VoiceOutputMode.Pwm;
                return _VoiceOutput;
            }
            set
            {
                // Compares against the raw field and stores any value, including PwmAndDac. The
                // next read normalizes it.
                if (_VoiceOutput != value)
                {
                    _VoiceOutput = value;
                    RaisePropertyChanged(nameof(VoiceOutput));
                    RaisePropertyChanged(nameof(PWM));
                    RaisePropertyChanged(nameof(DAC));
                }
            }
        }
        /// <summary>
        /// Only Contains is used, so the order of the list does not matter.
        /// </summary>
        private IList<PwmCurrentMode> Currents { get; } = new List<PwmCurrentMode>() { PwmCurrentMode.Large, PwmCurrentMode.Normal, PwmCurrentMode.Ultra };
        public Quaneno.QCode.Core.PwmCurrentMode PwmCurrent
        {
            get
            {
                return _PwmCurrent;
            }
            set
            {
                // Values outside Currents are ignored.
                if (_PwmCurrent != value && Currents.Contains(value))
                {
                    _PwmCurrent = value;
                    RaisePropertyChanged(nameof(PwmCurrent));
                }
            }
        }
        /// <summary>
        /// Accepted impedances. Setting 6 leaves the previous value.
        /// </summary>
        private IList<int> Impedances { get; } = new List<int>() { 4, 8, 16 };
        public int SpeakerImpedance
        {
            get { return _SpeakerImpedance; }
            set
            {
                if (_SpeakerImpedance != value && Impedances.Contains(value))
                {
                    _SpeakerImpedance = value;
                    RaisePropertyChanged(nameof(SpeakerImpedance));
                }
            }
        }
        public int RampUp
        {
            get { return _RampUp; }
            set
            {
                // No range check on either ramp value.
                if (_RampUp != value)
                {
                    _RampUp = value;
                    RaisePropertyChanged(nameof(RampUp));
                }
            }
        }
        public int RampDown
        {
            get { return _RampDown; }
            set
            {
                if (_RampDown != value)
                {
                    _RampDown = value;
                    RaisePropertyChanged(nameof(RampDown));
                }
            }
        }
        public bool ExtAMP
        {
            get { return _ExtAMP; }
            set
            {
                if (_ExtAMP != value)
                {
                    _ExtAMP = value;
                    RaisePropertyChanged(nameof(ExtAMP));
                }
            }
        }
        /// <summary>
        /// Candidate pins set by the opener of the dialog. Pin is constrained to them once this is
        /// non-null.
        /// </summary>
        public IList<Quaneno.QCode.Core.IoPin> Pins { get; set; }
        public Quaneno.QCode.Core.IoPin Pin
        {
            get { return _Pin; }
            set
            {
                // A pin not in Pins is replaced by the first pin, or by null if Pins is empty.
                // When Pins is null, any value is accepted.
                if (Pins?.Contains(value) == false)
                {
                    value = Pins.FirstOrDefault();
                }
                if (_Pin != value)
                {
                    _Pin = value;
                    RaisePropertyChanged(nameof(Pin));
                }
            }
        }

        /// <summary>
        /// Items for the shutdown-level selector.
        /// </summary>
        public IList<Quaneno.QCode.Core.ShutDownLevelType> ShutDownLevelItems { get; } = new List<Quaneno.QCode.Core.ShutDownLevelType>()
        {
           ShutDownLevelType.Active_High,ShutDownLevelType.Active_Low
        };

        private Quaneno.QCode.Core.ShutDownLevelType _ShutDownLevel = ShutDownLevelType.Active_High;
        public Quaneno.QCode.Core.ShutDownLevelType ShutDownLevel
        {
            get { return _ShutDownLevel; }
            set
            {
                if (_ShutDownLevel != value)
                {
                    _ShutDownLevel = value;
                    RaisePropertyChanged(nameof(ShutDownLevel));
                }
            }
        }
        public int WakeUp
        {
            get { return _WakeUp; }
            set
            {
                if (_WakeUp != value)
                {
                    _WakeUp = value;
                    RaisePropertyChanged(nameof(WakeUp));
                }
            }
        }
        public int ShutDown
        {
            get { return _ShutDown; }
            set
            {
                if (_ShutDown != value)
                {
                    _ShutDown = value;
                    RaisePropertyChanged(nameof(ShutDown));
                }
            }
        }

        /// <summary>
        /// Defaults to true and raises no notification.
        /// </summary>
        public bool InterpolationEnabled { get; set; } = true;

        /// <summary>
        /// Accepted interpolation values. Setting 12 is ignored.
        /// </summary>
        private List<int> InterpolationItems { get; } = new List<int>() { 4,8,16,32 };
        public int Interpolation
        {
            get
            {
               return _Interpolation;
            }
            set
            {
                if(_Interpolation!=value&&InterpolationItems.Contains(value))
                {
                    _Interpolation = value;
                    RaisePropertyChanged(nameof(Interpolation));
                }
            }
        }

        public ICommand OKCommand
        {
            get
            {
                // Created once and cached. It sets DialogResult true on the passed Window.
                return _OKCommand = _OKCommand ??
                  new RelayCommand<Window>(w =>
                  {
                      w.DialogResult = true;
                  });
            }
        }
    }
}
