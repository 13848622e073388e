using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.ViewModel.InterruptService
{
    /// <summary>
    /// The service the interrupt runs (None for no interrupt service).
    /// </summary>
    class InterruptServiceViewModel : ViewModelBase
    {
        private InterruptServiceMode _mode;

        public InterruptServiceMode Mode
        {
            get => _mode;
            set
            {
                if (_mode != value)
                {
                    _mode = value;
                    RaisePropertyChanged(nameof(Mode));
                }
            }
        }
    }
}
