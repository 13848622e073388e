using GalaSoft.MvvmLight;

namespace Quaneno.QFan.Wpf.ViewModel.Percentage
{
    /// <summary>
    /// The progress dialog of a long work: what the work is and how far it got (0..100).
    /// </summary>
    public class PercentageViewModel : ViewModelBase, IProgressHandler
    {
        public enum WorkType
        {
            Build,
            Load,
        }

        private int _Value;

        public WorkType Work { get; set; }

        public string Title => Work == WorkType.Build ? "Building..." : "Loading...";

        public int Value
        {
            get => _Value;
            private set
            {
                if (_Value != value)
                {
                    _Value = value;
                    RaisePropertyChanged(nameof(Value));
                }
            }
        }

        public void ProgressChange(int progress)
        {
            Value = progress;
        }
    }
}
