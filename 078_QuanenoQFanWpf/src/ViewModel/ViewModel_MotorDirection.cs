/*
 * Holds the fan's rotation direction for the view and copies a changed value into the loaded
 * DataItem.
 */
using GalaSoft.MvvmLight;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.NYEnum;

namespace Quaneno.QFan.Wpf.ViewModel
{
    /// <summary>
    /// 风扇旋转方向
    /// </summary>
    public class ViewModel_MotorDirection : ViewModelBase
    {
        public ViewModel_MotorDirection(DataService service)
        {
            // Current is assigned before MotorDirection, so the setter writes the loaded value
            // back into that same item. If the item holds Counterclockwise and the field already
            // does too, the setter does nothing and raises no change.
            service.OnLoad += item =>
            {
                Current = item;
                MotorDirection = item.MotorDirection;
            };
        }

        DataItem Current
        {
            get;
            set;
        }

        /// <summary>
        /// This value is shown until the first OnLoad.
        /// </summary>
        DirectionType motorDirection = DirectionType.Counterclockwise;

        public DirectionType MotorDirection
        {
            get
            {
                return motorDirection;
            }

            set
            {
                if (motorDirection != value)
                {
                    motorDirection = value;
                    RaisePropertyChanged("MotorDirection");
                    // Current is set only by OnLoad, so before any project is loaded the
                    // direction is only shown.
                    if (Current != null)
                        Current.MotorDirection = value;
                }
            }
        }
    }
}
