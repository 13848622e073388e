/*
 * Holds one bindable Message string whose setter raises PropertyChanged, so a view can show
 * download status text.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.UpdateableResource.Model.Download
{
    public class DownloadMessageModel : ObservableObject
    {
        private string _message;

        public string Message 
        {
            get => _message;
            set
            {
                _message = value;
                RaisePropertyChanged("Message");
            }
        }
    }
}
