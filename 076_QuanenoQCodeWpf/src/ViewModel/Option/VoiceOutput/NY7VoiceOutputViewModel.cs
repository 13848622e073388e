/*
 * Holds a dialog's mode, volume and ramp as selector indexes and exposes typed wrappers that
 * convert through them. Each wrapper raises change notifications only through the index setter it
 * calls, so Mode, Volume and Ramp are the properties bindings observe for changes. The OK command
 * sets DialogResult true on the dialog window.
 */
using Quaneno.QCode.Core;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.Option.VoiceOutput
{
    /// <summary>
    /// View model for the VALRATRA dialog. Mode, Volume and Ramp are selector indexes mapped to core
    /// enums below.
    /// </summary>
    class NY7VoiceOutputViewModel : ViewModelBase
    {
        /// <summary>
        /// Index 0 maps to Dac, so VoiceOutput starts as Dac.
        /// </summary>
        int _mode = 0;
        int _volume = 0;
        int _ramp = 0;
       

        private ICommand _OKCommand;

        public int Mode
        {
            get { return _mode; }
            set
            {
                if (_mode != value)
                {
                    _mode = value;
                    // Only Mode is announced; no other property here is derived for the view.
                    RaisePropertyChanged(nameof(Mode));
                }
            }
        }
        public int Volume
        {
            get { return _volume; }
            set
            {
                if (_volume != value)
                {
                    _volume = value;
                    RaisePropertyChanged(nameof(Volume));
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
            // Any mode other than 0 reads as None. Writing any value other than Dac stores 1.
            get { return Mode == 0 ? VoiceOutputMode.Dac : VoiceOutputMode.None; }
            set
            {
                Mode = value == VoiceOutputMode.Dac ? 0 : 1;
            }
        }
        public bool RampUpDown
        {
            // Ramp 0 means off. Writing true stores 1.
            get { return Ramp != 0; }
            set { Ramp = value ? 1 : 0; }
        }
        public PPGain Gain
        {
            // Index 0 maps to x2dot5, 1 to x4, 3 to x5dot5, and 2 or any other index to x6dot5.
            // The index order therefore differs from the gain order.
            get { return Volume == 0 ? PPGain.x2dot5 : (Volume == 1 ? PPGain.x4 : (Volume == 3 ? PPGain.x5dot5 : PPGain.x6dot5)); }
            // Writing x6dot5 or any unlisted gain stores 2, which reads back as x6dot5.
            set { Volume = value == PPGain.x5dot5 ? 3 : (value == PPGain.x4 ? 1 : (value == PPGain.x2dot5 ? 0 : 2)); }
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
