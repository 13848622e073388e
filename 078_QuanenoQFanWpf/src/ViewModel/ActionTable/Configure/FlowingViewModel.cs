using Quaneno.QFan.Wpf.NYEnum;

namespace Quaneno.QFan.Wpf.ViewModel.ActionTable.Configure
{
    /// <summary>
    /// The flowing dialog: duration, speed in turns a second (in steps of Increment), direction
    /// and how the picture comes in.
    /// </summary>
    public class FlowingViewModel : MovingViewModelBase
    {
        private FlowingEffectType _FlowingEffect;

        public FlowingEffectType FlowingEffect
        {
            get => _FlowingEffect;
            set
            {
                if (_FlowingEffect != value)
                {
                    _FlowingEffect = value;
                    RaisePropertyChanged(nameof(FlowingEffect));
                }
            }
        }
    }
}
