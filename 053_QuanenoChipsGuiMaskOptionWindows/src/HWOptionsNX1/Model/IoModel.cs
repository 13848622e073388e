/*
 * Holds the bindable data of one I/O grid row: the pin name, the reset flag and the row
 * background. PinName and IsReset notify only on a real change, while BackgroundBrush notifies on
 * every assignment.
 */
using System.Windows.Media;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.Model
{
    /// <summary>
    /// One grid row for an I/O pin: its name and whether it is the reset pin.
    /// </summary>
    public class IoModel : ViewModelBase
    {
        private string _pinName;
        private bool _isReset;
        private Brush _backgroundBrush;

        public string PinName
        {
            get { return _pinName; }
            set
            {
                if (_pinName == value)
                {
                    return;
                }
                _pinName = value;
                RaisePropertyChanged(nameof(PinName));
            }
        }

        public bool IsReset
        {
            get { return _isReset; }
            set
            {
                if (_isReset == value)
                {
                    return;
                }
                _isReset = value;
                RaisePropertyChanged(nameof(IsReset));
            }
        }

        public Brush BackgroundBrush
        {
            get { return _backgroundBrush; }
            set
            {
                // No equality check here: every assignment, even of the same brush or of null,
                // raises PropertyChanged, so setting it again makes the binding re-read.
                _backgroundBrush = value;
                RaisePropertyChanged(nameof(BackgroundBrush));
            }
        }
    }
}
