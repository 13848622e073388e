using GalaSoft.MvvmLight;

namespace Quaneno.QCode.Wpf.ViewModel.IRReceive
{
    /// <summary>
    /// The range of IR codes the "IR Receive" section gets a path for. A code has as many bits as
    /// the IR option sets, so the range lies within 0 and 2^bit - 1; Start never passes End.
    /// </summary>
    public class IRReceiveViewModel : ViewModelBase
    {
        private string _title;
        private int _start;
        private int _end;

        public IRReceiveViewModel(int bit)
        {
            Max = bit >= 31 ? int.MaxValue : (1 << bit) - 1;
        }

        public int Max { get; }

        public string Title
        {
            get => _title;
            set
            {
                if (_title != value)
                {
                    _title = value;
                    RaisePropertyChanged(nameof(Title));
                }
            }
        }

        public int Start
        {
            get => _start;
            set
            {
                value = value < 0 ? 0 : value > Max ? Max : value;
                if (_start != value)
                {
                    _start = value;
                    RaisePropertyChanged(nameof(Start));
                    if (_end < _start)
                        End = _start;
                }
            }
        }

        public int End
        {
            get => _end;
            set
            {
                value = value < 0 ? 0 : value > Max ? Max : value;
                if (_end != value)
                {
                    _end = value;
                    RaisePropertyChanged(nameof(End));
                    if (_start > _end)
                        Start = _end;
                }
            }
        }
    }
}
