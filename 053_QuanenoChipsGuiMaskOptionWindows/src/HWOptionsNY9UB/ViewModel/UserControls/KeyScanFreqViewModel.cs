/*
 * Holds the key-scan frequency edited in the NY9UB option window, which Load fills and Save reads
 * back; the setter raises a change notice only when the value differs.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.ViewModel.UserControls
{
    public class KeyScanFreqViewModel : ViewModelBase
    {
        private KeyScanFreq _keyScanFreq;
        public KeyScanFreq KeyScanFreq
        {
            get => _keyScanFreq;
            set
            {
                if (_keyScanFreq == value)
                {
                    return;
                }

                _keyScanFreq = value;
                RaisePropertyChanged();
            }
        }
    }
}
