/*
 * Holds the client name typed into a dialog; OKCommand closes the window with a true DialogResult
 * and can run only while NyasmClientNameValidator.Validate accepts the current Text.
 */
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.Tools;

namespace Quaneno.QCode.Wpf.ViewModel.Option.ClientName
{
    class ClientViewModel : ViewModelBase
    {
        // Text

        private string _text;
        public string Text
        {
            get { return _text; }
            set
            {
                if (_text != value)
                {
                    _text = value;
                    RaisePropertyChanged("Text");
                }
            }
        }

        // OKCommand

        private ICommand _OKCommand;
        public ICommand OKCommand
        {
            get
            {
                // Built once on first access; the can-execute lambda reads Text each time it is
                // queried, so it follows edits without being rebuilt.
                return _OKCommand ??
                      (_OKCommand = new RelayCommand<Window>((Window w) => { w.DialogResult = true; }, (Window w) => NyasmClientNameValidator.Validate(Text)));
            }
        }
    }
}
