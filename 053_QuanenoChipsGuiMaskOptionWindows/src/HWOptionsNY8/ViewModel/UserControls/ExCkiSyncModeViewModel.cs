/*
 * View model for the external CKI sync mode option: a header text, the OptionSwitch value, the
 * control's visibility and an enable flag. All four setters follow one pattern. They return early
 * when the value equals the stored one; otherwise they store it and raise PropertyChanged for that
 * property. No callback is exposed, so owners observe changes only through PropertyChanged.
 */
using System.Windows;
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    public class ExCkiSyncModeViewModel : ViewModelBase
    {
        private string _exCkiHeader;
        private OptionSwitch _exCkiSyncMode;
        private Visibility _controlVisibility;
        /// <summary>
        /// The header starts null and the enable flag false until an owner sets them.
        /// </summary>
        private bool _isEnable;

        public string ExCkiHeader
        {
            get { return _exCkiHeader; }
            set
            {
                if (_exCkiHeader == value)
                {
                    return;
                }
                _exCkiHeader = value;
                RaisePropertyChanged(() => ExCkiHeader);
            }
        }

        public OptionSwitch ExCkiSyncMode
        {
            get { return _exCkiSyncMode; }
            set
            {
                if (_exCkiSyncMode == value)
                {
                    return;
                }
                _exCkiSyncMode = value;
                RaisePropertyChanged(() => ExCkiSyncMode);
            }
        }

        public Visibility ControlVisibility
        {
            get { return _controlVisibility; }
            set
            {
                if (_controlVisibility == value)
                {
                    return;
                }
                _controlVisibility = value;
                RaisePropertyChanged(() => ControlVisibility);
            }
        }

        public bool IsEnable
        {
            get { return _isEnable; }
            set
            {
                if (_isEnable == value)
                {
                    return;
                }
                _isEnable = value;
                RaisePropertyChanged(() => IsEnable);
            }
        }
    }
}
