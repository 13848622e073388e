using GalaSoft.MvvmLight;

namespace Quaneno.QCode.Wpf.ViewModel.PWMIO
{
    /// <summary>
    /// Holds the VALRATRA PWM step setting. Step notifies only when its value actually changes.
    /// </summary>
    class NY7PWMIOViewModel : ViewModelBase
    {

        int _step;
        public int Step
        {
            get { return _step; }
            set
            {
                if (_step != value)
                {
                    _step = value;
                    RaisePropertyChanged("Step");
                }
            }
        }
    }
}
