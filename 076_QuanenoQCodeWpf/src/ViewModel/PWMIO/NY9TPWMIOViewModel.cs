/*
 * Holds the PWM frame rate for NY9T chips. It picks two foreground brushes: one of them is blue
 * and the other is the system text colour, depending on whether the chip body is NY9T001.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;

using Quaneno.QCode.Core;

using System.Windows.Media;

namespace Quaneno.QCode.Wpf.ViewModel.PWMIO
{
    class NY9TPWMIOViewModel : ViewModelBase
    {

        PwmFrameRate _frameRate;
        public PwmFrameRate FrameRate
        {
            get { return _frameRate; }
            set
            {
                if(_frameRate != value)
                {
                    _frameRate = value;
                    RaisePropertyChanged("FrameRate");
                }
            }
        }

        public ChipBody Body { get; set; }

        /// <summary>
        /// Body must be set before this property or either brush is read. The brushes are
        /// recomputed on every read and raise no change notification of their own.
        /// </summary>
        public bool IsNY9T001 { get { return Body.ChipType == MaskRomId.NY9T001; } }

        public Brush ForegroundColor_128
        {
            get
            {
                if(IsNY9T001)
                    return System.Windows.SystemColors.ControlTextBrush;
                return Brushes.Blue;
            }
        }
        public Brush ForegroundColor_4K
        {
            get
            {
                if (IsNY9T001)
                    return Brushes.Blue;
                return System.Windows.SystemColors.ControlTextBrush;
            }
        }
    }
}
