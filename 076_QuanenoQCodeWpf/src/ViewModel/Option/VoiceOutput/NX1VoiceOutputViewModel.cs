/*
 * Backs a voice-output dialog whose output mode is reported only as Dac or None, together with
 * ramp, external amplifier pin, shutdown-level and wake-up/shut-down settings. Every setter stores
 * any changed value without range checks, and Pin is not checked against Pins. Changing
 * VoiceOutput also announces DAC, which is derived from it. SupportDAC and InterpolationEnabled
 * are flags set by the opener of the dialog. The OK command sets DialogResult true on the dialog
 * window.
 */
using Quaneno.QCode.Core;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.Option.VoiceOutput
{
    class NX1VoiceOutputViewModel:ViewModelBase
    {
        /// <summary>
        /// Starts at None, so VoiceOutput and DAC first read None and false.
        /// </summary>
        private Quaneno.QCode.Core.VoiceOutputMode _VoiceOutput = Core.VoiceOutputMode.None;
        private int _RampUp = 8;
        private int _RampDown = 4;
        private bool _ExtAMP = false;
        private IoPin _Pin;
        private int _WakeUp = 30;
        private int _ShutDown = 10;
        private ICommand _OKCommand;
        
        /// <summary>
        /// Items for the shutdown-level selector.
        /// </summary>
        public IList<Quaneno.QCode.Core.ShutDownLevelType> ShutDownLevelItems { get; } = new List<Quaneno.QCode.Core.ShutDownLevelType>()
        {
           ShutDownLevelType.Active_High,ShutDownLevelType.Active_Low
        };

        private Quaneno.QCode.Core.ShutDownLevelType _ShutDownLevel = ShutDownLevelType.Active_High;

        /// <summary>
        /// Defaults to false and raises a notification when changed, so bound controls can follow
        /// it.
        /// </summary>
        private bool _supportDAC = false;
        public bool SupportDAC
        {
            get { return _supportDAC; }
            set
            {
                if (_supportDAC != value)
                {
                    _supportDAC = value;
                    RaisePropertyChanged(nameof(SupportDAC));
                }
            }
        }

        public VoiceOutputMode VoiceOutput
        {
            get
            {
                // Collapses every stored value except Dac to None. Writing Pwm stores Pwm, which
                // then reads back as None.
                return _VoiceOutput == VoiceOutputMode.Dac ? VoiceOutputMode.Dac : VoiceOutputMode.None;
            }
            set
            {
                // Compares against the raw field, so a change between two non-Dac values still
                // raises notifications even though the reported value stays None.
                if (_VoiceOutput != value)
                {
                    _VoiceOutput = value;
                    RaisePropertyChanged(nameof(VoiceOutput));
                    RaisePropertyChanged(nameof(DAC));
                }
            }
        }

        public bool DAC
        {
            // Reads through VoiceOutput, so only a stored Dac makes this true.
            get { return VoiceOutput == Core.VoiceOutputMode.Dac; }
        }
        public int RampUp
        {
            get { return _RampUp; }
            set
            {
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
        /// Candidate pins for the selector. The Pin setter does not consult this list.
        /// </summary>
        public IList<Quaneno.QCode.Core.IoPin> Pins { get; set; }
        public Quaneno.QCode.Core.IoPin Pin
        {
            get { return _Pin; }
            set
            {
                // Accepts any changed value, including null or a pin not in Pins.
                if (_Pin != value)
                {
                    _Pin = value;
                    RaisePropertyChanged(nameof(Pin));
                }
            }
        }
       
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
        /// Defaults to false and raises no notification.
        /// </summary>
        public bool InterpolationEnabled { get; set; }
        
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
