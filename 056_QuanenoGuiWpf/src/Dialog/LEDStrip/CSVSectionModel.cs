/*
 * One section of the sync-play list: a text caption and an LED count kept between 1 and MaxLED,
 * which is 300.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using Quaneno.Gui.Wpf.Dialog.PWMIO.View.Language;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.Wpf.Dialog.LEDStrip
{
    public class CSVSectionModel : ViewModelBase
    {
        private string _Text = string.Empty;
        public string Text
        {
            get { return _Text; }
            set
            {
                if (_Text != value)
                {
                    _Text = value;

                    RaisePropertyChanged("Text");
                }
            }
        }

        public int MaxLED
        {
            get { return 300; }
        }
        private int _LED = 1;
        public int LED
        {
            get { return _LED; }
            set
            {
                // Out-of-range values are clamped, not rejected. For example, 0 becomes 1 and 500
                // becomes 300, and the clamped value is the one that is compared and stored.
                value = value < 1 ? 1 : value > MaxLED ? MaxLED : value;

                if (_LED != value)
                {
                    _LED = value;

                    RaisePropertyChanged("LED");
                }
            }
        }
    }
}
