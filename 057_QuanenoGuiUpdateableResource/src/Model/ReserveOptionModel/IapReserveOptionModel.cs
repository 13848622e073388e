/*
 * Holds two bindable reserve options: a voice output switch and the voice output type. Both
 * setters return early on an unchanged value, so PropertyChanged fires only on real changes, and
 * neither setter affects the other.
 */
using Quaneno.Bin.UpdateableResource.Enum;
using Quaneno.Gui.Wpf.Core.Mvvm;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.UpdateableResource.Model.ReserveOptionModel
{
    public class IapReserveOptionModel : ObservableObject, IReserveOptionModel
    {
        private bool _isVoiceOutput;
        private VoiceOutputType _voiceOutput;

        public bool IsVoiceOutput
        {
            get=> _isVoiceOutput;
            set
            {
                if (_isVoiceOutput == value)
                {
                    return;
                }
                _isVoiceOutput = value;
                RaisePropertyChanged("IsVoiceOutput");
            }
        }

        public VoiceOutputType VoiceOutput
        {
            get
            {
                return _voiceOutput;
            }
            set
            {
                if (_voiceOutput == value)
                {
                    return;
                }
                _voiceOutput = value;
                RaisePropertyChanged("VoiceOutput");
            }
        }
    }
}
