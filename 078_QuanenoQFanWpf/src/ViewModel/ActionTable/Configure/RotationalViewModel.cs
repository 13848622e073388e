using Quaneno.QFan.Wpf.NYEnum;

namespace Quaneno.QFan.Wpf.ViewModel.ActionTable.Configure
{
    /// <summary>
    /// The rotation dialog: duration, speed in turns a second (in steps of Increment), direction
    /// and how the picture comes or goes.
    /// </summary>
    public class RotationalViewModel : MovingViewModelBase
    {
        private RotationEffectType _RotationEffect;

        public RotationEffectType RotationEffect
        {
            get => _RotationEffect;
            set
            {
                if (_RotationEffect != value)
                {
                    _RotationEffect = value;
                    RaisePropertyChanged(nameof(RotationEffect));
                }
            }
        }
    }
}
