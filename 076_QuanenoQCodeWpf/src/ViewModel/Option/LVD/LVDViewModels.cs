/*
 * Backing data for the LVD option dialogs. A shared base holds the power-on detection flag, a
 * debounce value with an upper limit for the view, and an OK command. Two chip-specific subclasses
 * add an enable switch: NY4 keeps it in its own field next to a fixed message, while NY6 encodes
 * it in an integer Mode.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows.Input;
using System.Windows;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.ViewModel.Option.LVD
{
    public class LVDViewModel : ViewModelBase
    {
        private bool _PowerOnDetect = true;
        public bool PowerOnDetect
        {
            get { return _PowerOnDetect; }
            set
            {
                if (_PowerOnDetect != value)
                {
                    _PowerOnDetect = value;
                    RaisePropertyChanged(() => PowerOnDetect);
                }
            }
        }

        /// <summary>
        /// Upper limit offered to the view for Debounce. It defaults to 1000 and the caller can
        /// replace it.
        /// </summary>
        public int MaxDebounce { get; set; } = 1000;

        private int _Debounce = 50;
        public int Debounce
        {
            get { return _Debounce; }
            set
            {
                if (_Debounce != value)
                {
                    _Debounce = value;
                    RaisePropertyChanged(() => Debounce);
                }
            }
        }

        private ICommand _OKCommand;
        /// <summary>
        /// Built on first read. It closes the window passed as the command parameter by setting
        /// DialogResult to true.
        /// </summary>
        public ICommand OKCommand => _OKCommand ?? (_OKCommand = new RelayCommand<Window>(w => w.DialogResult = true));
    }

    internal class LVDViewModel_NY4 : LVDViewModel
    {
        private bool _Enabled;
        public bool Enabled { get { return _Enabled; } set { if (_Enabled != value) { _Enabled = value; RaisePropertyChanged(() => Enabled); } } }
        /// <summary>
        /// The text is fetched once from MessageService, when the object is constructed.
        /// </summary>
        public string Message { get; } = MessageService.GetMessage(108);
    }

    public class LVDViewModel_NY6 : LVDViewModel
    {
        /// <summary>
        /// Keeps no state of its own. It reads true only when Mode is 1, and writing stores 1 for
        /// on and 2 for off. Mode starts at 0, which reads as off.
        /// </summary>
        public bool Enabled { get { return Mode == 1; } set { Mode = value ? 1 : 2; } }
        private int _mode;
        public int Mode { get { return _mode; } set { if (_mode != value) { _mode = value; RaisePropertyChanged(() => Mode); } } }

        public bool IsNY6P025 { get; set; } = true;
    }

}
