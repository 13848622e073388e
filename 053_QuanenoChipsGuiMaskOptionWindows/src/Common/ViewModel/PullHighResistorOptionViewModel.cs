/*
 * Holds the chosen pull-high resistor, the chip's default resistor, and the display names for the
 * weak and strong choices. Every setter stores its value and raises PropertyChanged only when the
 * value differs, so two-way bindings don't echo changes back.
 */
using GalaSoft.MvvmLight;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel
{
    /// <summary>
    /// The weak/strong pull-high resistor panel; the owner names both resistors.
    /// </summary>
    public class PullHighResistorOptionViewModel : ViewModelBase
    {
        private PullHighR _pullHighResistor;
        private PullHighR _defaultPullHighR;
        /// <summary>
        /// Both labels stay null until the owner names them.
        /// </summary>
        private string _weakText;
        private string _strongText;

        public PullHighR PullHighResistor
        {
            get { return _pullHighResistor; }
            set
            {
                // An equal value returns before the notification.
                if (_pullHighResistor == value) return;
                _pullHighResistor = value;
                RaisePropertyChanged(nameof(PullHighResistor));
            }
        }

        /// <summary>
        /// The resistor the view marks as the chip's default.
        /// </summary>
        public PullHighR DefaultPullHighR
        {
            get { return _defaultPullHighR; }
            set
            {
                // The default is stored apart from the choice, so changing one leaves the other as
                // it was.
                if (_defaultPullHighR == value) return;
                _defaultPullHighR = value;
                RaisePropertyChanged(nameof(DefaultPullHighR));
            }
        }

        public string WeakText
        {
            get { return _weakText; }
            set
            {
                if (_weakText == value) return;
                _weakText = value;
                RaisePropertyChanged(nameof(WeakText));
            }
        }

        public string StrongText
        {
            get { return _strongText; }
            set
            {
                if (_strongText == value) return;
                _strongText = value;
                RaisePropertyChanged(nameof(StrongText));
            }
        }
    }
}
