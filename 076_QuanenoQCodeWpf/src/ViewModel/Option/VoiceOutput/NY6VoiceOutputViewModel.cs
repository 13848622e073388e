/*
 * Backs a voice-output dialog built on integer selector indexes for mode, current and ramp, with
 * typed wrappers that read and write those indexes. A Mode change also announces CurrentEnabled
 * and RampEnabled so bound controls can disable settings that do not apply. ModeEnable is a
 * separate notifying flag that nothing here derives from Mode. The OK command sets DialogResult
 * true on the dialog window.
 */
using Quaneno.QCode.Core;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.Option.VoiceOutput
{
    class NY6VoiceOutputViewModel : ViewModelBase
    {
        int _mode = 0;
        int _current = 0;
        /// <summary>
        /// Starts at 1, so RampUpDown starts true.
        /// </summary>
        int _ramp = 1;
        private ICommand _OKCommand;
        /// <summary>
        /// Defaults to true. Only its own setter changes it.
        /// </summary>
        private bool _modeEnabled = true;
        public bool ModeEnable
        {
            get { return _modeEnabled; }
            set
            {
                if (_modeEnabled != value)
                {
                    _modeEnabled = value;
                    RaisePropertyChanged(nameof(ModeEnable));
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
        public int Mode
        {
            get { return _mode; }
            set
            {
                if (_mode != value)
                {
                    _mode = value;
                    RaisePropertyChanged(nameof(Mode));
                    RaisePropertyChanged(nameof(CurrentEnabled));
                    RaisePropertyChanged(nameof(RampEnabled));
                }
            }
        }
        public int Current
        {
            get { return _current; }
            set
            {
                if (_current != value)
                {
                    _current = value;
                    RaisePropertyChanged(nameof(Current));
                }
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

        public VoiceOutputMode VoiceOutput
        {
            get
            {
                // Mode 2 maps to PwmAndDac and mode 1 to Dac; anything else reads as Pwm. Any
                // other enum value written stores 0.
                return Mode == 2 ? VoiceOutputMode.PwmAndDac : (Mode == 1 ? VoiceOutputMode.Dac : VoiceOutputMode.Pwm);
            }
            set
            {
                Mode = value == VoiceOutputMode.PwmAndDac ? 2 : (value == VoiceOutputMode.Dac ? 1 : 0);
            }
        }

        public bool RampUpDown
        {
            // Ramp 0 means off. Writing true stores 1.
            get { return Ramp != 0; }
            set { Ramp = !value ? 0 : 1; }
        }
        public PwmCurrentMode PwmCurrent
        {
            // Here index 1 is Ultra, not Large. Writing Large stores 0 and reads back as Normal.
            get { return Current == 1 ? PwmCurrentMode.Ultra : PwmCurrentMode.Normal; }
            set { Current = value == PwmCurrentMode.Ultra ? 1 : 0; }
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
