/*
 * View model for a dialog that picks the download targets, OTP and SPI flash, as two independent
 * flags. DownloadAction is derived from them: each flag's setter calls ActionRule, which
 * recomputes the combined action. The constructor maps the incoming action onto the two flags,
 * which in turn sets DownloadAction.
 */
namespace Mp3Like.ViewModel
{
    using System.Windows;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.CommandWpf;
    using Quaneno.Mp3Like.Core.Enums;
    using System.Windows.Input;

    public class DownloadActionViewModel : ViewModelBase
    {
        private RelayCommand<Window> _okBtnCommand;
        /// <summary>
        /// Starts as All, matching both flags starting true; an actionType not handled by the
        /// constructor's switch leaves it that way.
        /// </summary>
        private DownloadActionType _downloadAction = DownloadActionType.All;
        private bool _isOpt = true;
        private bool _isSpiFlash = true;
        /// <summary>
        /// Each assignment recomputes DownloadAction, so it passes through an intermediate value.
        /// For Otp, setting IsOtp to true gives All while SPI flash is still true, then setting
        /// IsSpiFlash to false gives Otp.
        /// </summary>
        public DownloadActionViewModel(DownloadActionType actionType)
        {
            switch (actionType)
            {
                case DownloadActionType.All:
                    IsOtp = true;
                    IsSpiFlash = true;
                    break;
                case DownloadActionType.Otp:
                    IsOtp = true;
                    IsSpiFlash = false;
                    break;
                case DownloadActionType.SpiFlash:
                    IsOtp = false;
                    IsSpiFlash = true;
                    break;
                case DownloadActionType.UnKnow:
                    IsOtp = false;
                    IsSpiFlash = false;
                    break;
            }
        }


        public bool IsOtp
        {
            get { return _isOpt; }
            set
            {
                _isOpt = value;
                ActionRule();
                RaisePropertyChanged("IsOtp");
            }
        }

        public bool IsSpiFlash
        {
            get { return _isSpiFlash; }
            set
            {
                _isSpiFlash = value;
                ActionRule();
                RaisePropertyChanged("IsSpiFlash");
            }
        }

        /// <summary>
        /// Maps both flags on to All, only OTP to Otp, only SPI flash to SpiFlash, and neither to
        /// UnKnow.
        /// </summary>
        private void ActionRule()
        {
            if(_isSpiFlash && _isOpt)
            {
                DownloadAction = DownloadActionType.All;
                return;
            }

            if(_isOpt)
            {
                DownloadAction = DownloadActionType.Otp;
                return;
            }

            if (_isSpiFlash)
            {
                DownloadAction = DownloadActionType.SpiFlash;
                return;
            }
            DownloadAction = DownloadActionType.UnKnow;
        }


        public DownloadActionType DownloadAction
        {
            get { return _downloadAction; }
            // Private, so callers change the action only through the two flags.
            private set
            {
                _downloadAction = value;
                RaisePropertyChanged("DownloadAction");
            }
        }

        public ICommand OkButtonCommand => _okBtnCommand ?? (_okBtnCommand = new RelayCommand<Window>(OkClick));

        private void OkClick(Window e)
        {
            if (e == null) return;
            e.DialogResult = true;
        }
    }
}
