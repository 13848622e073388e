using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.ViewModel.DirectKey
{
    /// <summary>
    /// One row of a direct key dialog: a pin and its cells. The chip's view models fill the cells'
    /// lists and chain them (a new direction rebuilds the input types, and so on); the commands
    /// read the chosen values.
    /// </summary>
    public class IoDirectViewModel : ViewModelBase
    {
        protected readonly CellViewModel<IOPinUsedType> _mode = new CellViewModel<IOPinUsedType>();
        protected readonly CellViewModel<IOPinUsedType> _direct = new CellViewModel<IOPinUsedType>();
        protected readonly CellViewModel<IOArgumentType> _inputType = new CellViewModel<IOArgumentType>();
        protected readonly CellViewModel<IOArgumentType> _outputType = new CellViewModel<IOArgumentType>();
        protected readonly CellViewModel<IOArgumentType> _trigger = new CellViewModel<IOArgumentType>();
        protected readonly CellViewModel<IOArgumentType> _connectType = new CellViewModel<IOArgumentType>();
        protected readonly CellViewModel<IOArgumentType> _currentType = new CellViewModel<IOArgumentType>();
        protected readonly CellViewModel<IOArgumentType> _current = new CellViewModel<IOArgumentType>();
        protected readonly CellViewModel<IOArgumentType> _initial = new CellViewModel<IOArgumentType>();
        protected readonly CellViewModel<IOArgumentType> _busy = new CellViewModel<IOArgumentType>();
        private int _no;
        private bool _enable = true;

        public IoDirectViewModel(IoPin pin)
        {
            Pin = pin;
        }

        public IoPin Pin { get; }

        /// <summary>
        /// Running number of the row, from 1.
        /// </summary>
        public int No
        {
            get => _no;
            set
            {
                if (_no != value)
                {
                    _no = value;
                    RaisePropertyChanged(nameof(No));
                }
            }
        }

        /// <summary>
        /// A disabled row (a pin not released for I/O) is shown but not written.
        /// </summary>
        public bool Enable
        {
            get => _enable;
            set
            {
                if (_enable != value)
                {
                    _enable = value;
                    RaisePropertyChanged(nameof(Enable));
                }
            }
        }

        public CellViewModel<IOPinUsedType> Mode => _mode;

        public CellViewModel<IOPinUsedType> Direct => _direct;

        public CellViewModel<IOArgumentType> InputType => _inputType;

        public CellViewModel<IOArgumentType> OutputType => _outputType;

        public CellViewModel<IOArgumentType> Trigger => _trigger;

        public CellViewModel<IOArgumentType> ConnectType => _connectType;

        public CellViewModel<IOArgumentType> CurrentType => _currentType;

        public CellViewModel<IOArgumentType> Current => _current;

        public CellViewModel<IOArgumentType> Initial => _initial;

        public CellViewModel<IOArgumentType> Busy => _busy;
    }
}
