/*
 * Holds the key scan frequency for binding. The setter raises PropertyChanged only when the value
 * actually changes, so assigning the same value notifies no one.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9S.ViewModel.UserControls
{
    public class KeyScanFreqViewModel : ViewModelBase
    {
        private KeyScanFreq _keyScanFreq;

        public KeyScanFreq KeyScanFreq
        {
            get { return _keyScanFreq; }
            set
            {
                if (_keyScanFreq != value)
                {
                    _keyScanFreq = value;
                    RaisePropertyChanged();
                }
            }
        }
    }
}
