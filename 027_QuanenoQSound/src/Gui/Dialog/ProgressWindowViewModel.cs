using GalaSoft.MvvmLight;

namespace Quaneno.QSound.Gui.Dialog
{
    /// <summary>
    /// Progress of a download, in percent.
    /// </summary>
    internal class ProgressWindowViewModel : ViewModelBase
    {
        private int _ProgressValue;

        public int ProgressValue
        {
            get => _ProgressValue;
            set
            {
                if (_ProgressValue != value)
                {
                    _ProgressValue = value;
                    RaisePropertyChanged(nameof(ProgressValue));
                }
            }
        }
    }
}
