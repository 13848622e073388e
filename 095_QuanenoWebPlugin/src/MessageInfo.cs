/*
 * One line of the bug info dialog: a text and the brush used to draw it. Each property raises
 * change notification when set.
 */
using System.Windows.Media;
using Quaneno.Gui.Wpf.Core.Mvvm;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace Quaneno.Web.Plugin
{
    class MessageInfo : ViewModelBase
    {
        private string _message;
        private SolidColorBrush _color;

        /// <summary>
        /// Assigning through the properties raises PropertyChanged during construction too. Neither
        /// value is checked for null.
        /// </summary>
        internal MessageInfo(string message, SolidColorBrush color)
        {
            Message = message;
            Color = color;
        }

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
                RaisePropertyChanged("Message");
            }
        }

        public SolidColorBrush Color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
                RaisePropertyChanged("Color");
            }
        }
    }
}
