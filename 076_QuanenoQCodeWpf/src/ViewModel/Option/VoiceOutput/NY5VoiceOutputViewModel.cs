/*
 * Backs a voice-output dialog with three integer selector indexes and typed wrappers over them.
 * Changing Mode announces CurrentEnabled and RampEnabled so bound controls can disable settings
 * that do not apply. VoiceOutput, RampUpDown and PwmCurrent convert to and from the indexes and
 * raise their notifications through the index setters. The OK command sets DialogResult true on
 * the dialog window.
 */
using Quaneno.QCode.Core;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.Option.VoiceOutput
{
    internal class NY5VoiceOutputViewModel:ViewModelBase
    {
        int _Mode = 0;
        /// <summary>
        /// Starts at 1, so RampUpDown starts true.
        /// </summary>
        int _ramp = 1;
        int _Current = 0;

        /// <summary>
        /// Defaults to true and raises no notification.
        /// </summary>
        public bool CurrentVisibled { get; set; } = true;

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

        public bool RampUpDown
        {
            // Ramp 0 means off and any other index means on. Writing true stores 1.
            get { return Ramp != 0; }
            set { Ramp = !value ? 0 : 1; }
        }

        public VoiceOutputMode VoiceOutput
        {
            get
            {
                // Mode 2 maps to PwmAndDac and mode 1 to Dac; any other index reads as Pwm. Any
                // other enum value written stores 0.
                return Mode == 2 ? VoiceOutputMode.PwmAndDac : (Mode == 1 ? VoiceOutputMode.Dac : VoiceOutputMode.Pwm);
            }
            set
            {
              Mode = value == VoiceOutputMode.PwmAndDac ? 2 : (value == VoiceOutputMode.Dac ? 1 : 0);
            }
        }
        public PwmCurrentMode PwmCurrent
        {
            // Only index 1 reads as Large. Writing Ultra stores 0 and reads back as Normal.
            get { return Current == 1 ? PwmCurrentMode.Large : PwmCurrentMode.Normal ; }
            set { Current = value == PwmCurrentMode.Large ? 1 : 0; }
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
