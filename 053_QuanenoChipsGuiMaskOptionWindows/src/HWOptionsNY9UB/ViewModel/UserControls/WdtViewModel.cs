/*
 * Holds a Wdt enable switch, an overflow time, a flag derived from the switch for dependent
 * controls, and a visibility for the time control. Setting WdtEnable to a new value recomputes
 * IsWDTSEnable, so both raise notifications in turn; every setter skips unchanged values.
 */
using System.Windows;
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.ViewModel.UserControls
{
    public class WdtViewModel : ViewModelBase
    {
        private OptionSwitch _wdtEnable;
        public OptionSwitch WdtEnable
        {
            get => _wdtEnable;
            set
            {
                if (_wdtEnable == value)
                {
                    return;
                }

                _wdtEnable = value;
                RaisePropertyChanged();

                // The flag is true only for Enable. Because the setter returns early on an equal
                // value, the flag is recomputed only when WdtEnable actually changes.
                IsWDTSEnable = _wdtEnable == OptionSwitch.Enable;
            }
        }

        private TimeBase _wdtOverflowTime;
        public TimeBase WdtOverflowTime
        {
            get => _wdtOverflowTime;
            set
            {
                if (_wdtOverflowTime == value)
                {
                    return;
                }

                _wdtOverflowTime = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Starts true, so dependent controls stay enabled until WdtEnable is first changed to a
        /// value other than Enable.
        /// </summary>
        private bool _isWDTSEnable = true;
        public bool IsWDTSEnable
        {
            get => _isWDTSEnable;
            set
            {
                if (_isWDTSEnable == value)
                {
                    return;
                }

                _isWDTSEnable = value;
                RaisePropertyChanged();
            }
        }

        private Visibility _timeVisibility;

        public Visibility TimeVisibility
        {
            get => _timeVisibility;
            set
            {
                if (_timeVisibility == value)
                {
                    return;
                }

                _timeVisibility = value;
                RaisePropertyChanged();
            }
        }
    }
}
