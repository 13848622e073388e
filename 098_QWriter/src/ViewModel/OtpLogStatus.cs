/*
 * Pairs a log message with the brush used to draw it, both as bindable properties. The setters
 * raise PropertyChanged on every assignment, with no equality check. The constructor is internal,
 * so only this assembly creates instances.
 */
using System.Windows.Media;
using GalaSoft.MvvmLight;

namespace Q_Writer.ViewModel
{
    public class OtpLogStatus : ViewModelBase
    {
        private string _message;
        private SolidColorBrush _color;

        internal OtpLogStatus(string message, SolidColorBrush color)
        {
            Message = message;
            Color = color;
        }

        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                RaisePropertyChanged("Message");
            }
        }

        public SolidColorBrush Color
        {
            get { return _color; }
            set
            {
                _color = value;
                RaisePropertyChanged("Color");
            }
        }
    }
}
