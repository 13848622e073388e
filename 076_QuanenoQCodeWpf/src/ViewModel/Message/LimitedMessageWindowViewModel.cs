/*
 * Backs a message dialog that holds its text and a DisabledToday flag for the caller to read. The
 * OK command is created once per instance. It sets DialogResult to true on the window passed as
 * its parameter, which closes a window opened with ShowDialog.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.QCode.Wpf.ViewModel.Message
{
    public class LimitedMessageWindowViewModel : ViewModelBase
    {
        public ICommand OKCommand { get; } = new RelayCommand<System.Windows.Window>(w => w.DialogResult = true);


        bool _DisabledToday;
        public bool DisabledToday
        {
            get { return _DisabledToday; }
            set
            {
                if (_DisabledToday != value)
                {
                    _DisabledToday = value;
                    RaisePropertyChanged(nameof(DisabledToday));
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
