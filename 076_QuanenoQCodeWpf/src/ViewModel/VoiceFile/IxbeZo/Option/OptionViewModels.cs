using System;
using GalaSoft.MvvmLight;
using Quaneno.Core;

namespace Quaneno.QCode.Wpf.ViewModel.VoiceFile.IxbeZo.Option
{
    internal class FactorItemViewModel : SelectedItemViewModel<VoiceEncodingFactor>
    {
    }

    /// <summary>
    /// An on/off option of a voice file (split, mark, loop, noise filter). As with the other
    /// options, the callback runs on every change and raiseEvent gates only the event.
    /// </summary>
    internal class BooleanOptionViewModel : ViewModelBase
    {
        bool _value;
        bool _Visible = true;

        public bool Value
        {
            get { return _value; }
            set { SetValue(value, true); }
        }

        internal void SetValue(bool value, bool raiseEvent = true)
        {
            if (_value != value)
            {
                _value = value;
                RaisePropertyChanged(nameof(Value));
                ValueChangedCallBack?.Invoke();
                if (raiseEvent)
                {
                    ValueChanged?.Invoke(_value);
                }
            }
        }

        public event Action<bool> ValueChanged;

        public System.Action ValueChangedCallBack { get; set; }

        public bool Visible
        {
            get { return _Visible; }
            set
            {
                if (_Visible != value)
                {
                    _Visible = value;
                    RaisePropertyChanged(nameof(Visible));
                }
            }
        }
    }
}
