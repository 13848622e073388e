/*
 * Holds the text and a Disabled flag for a message window. Both setters raise change notification
 * only on an actual change, so bindings refresh without redundant events.
 */
using GalaSoft.MvvmLight;

namespace Quaneno.QCode.Wpf.ViewModel.Message
{
    public class MessageWindowViewModel : ViewModelBase
    {
        bool _disabled;
        public bool Disabled
        {
            get { return _disabled; }
            set
            {
                if (_disabled != value)
                {
                    _disabled = value;
                    RaisePropertyChanged(nameof(Disabled));
                }
            }
        }

        string _text = string.Empty;
        public string Text
        {
            get { return _text; }
            set
            {
                if (_text != value)
                {
                    _text = value;
                    RaisePropertyChanged(nameof(Text));
                }
            }
        }
    }
}
