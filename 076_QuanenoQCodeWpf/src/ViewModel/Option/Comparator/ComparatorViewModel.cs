/*
 * Exposes comparator mode and counter settings as integer codes with boolean views for check
 * boxes, plus an OKCommand that closes the dialog with a true DialogResult.
 */
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.QCode.Wpf.ViewModel.Option.Comparator
{
    class ComparatorViewModel : ViewModelBase
    {
        // MODE

        private int _mode;
        public int Mode
        {
            get { return _mode; }
            set
            {
                if (_mode != value)
                {
                    _mode = value;
                    RaisePropertyChanged("Mode");
                    // Enabled is derived from Mode, so its change is raised here as well.
                    RaisePropertyChanged("Enabled");
                }
            }
        }

        public bool Enabled
        {
            get { return Mode == 1; }
            // True stores 1 and false stores 2; a Mode of 0, or any value other than 1, reads back
            // as false.
            set { Mode = (value == true ? 1 : 2); }
        }

        // COUNTER

        private int _counter;
        public int Counter
        {
            get { return _counter; }
            set
            {
                if (_counter != value)
                {
                    _counter = value;
                    RaisePropertyChanged("Counter");
                }
            }
        }

        public bool ComparaterCounter
        {
            get { return _counter == 1; }
            // Same 1/2 encoding as Enabled, read straight from the field: a counter of 1 reads
            // true, anything else false.
            set { Counter = value ? 1 : 2; }
        }

        public ICommand OKCommand
        {
            get;
        } = new RelayCommand<Window>((Window w) => { w.DialogResult = true; });
    }
}
