/*
 * Backs a settings dialog with two checkboxes. Their starting states are the negation of the OTP
 * download and write reminder flags read from RegistryService when the view model is built. The OK
 * command only sets DialogResult to true, and the checkbox values are only held in this object.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Quaneno.QWriter.Core;

namespace Q_Writer.ViewModel
{
    public class AdvanceSettingViewModel : ViewModelBase
    {
        public AdvanceSettingViewModel()
        {
            // A checked box means the reminder is off: a stored reminder of true shows the box
            // unchecked, and false shows it checked.
            DownloadCheck = !RegistryService.OtpDownloadRemind;
            WriteCheck = !RegistryService.OtpWriteRemind;
        }

        private bool? _dialogResult;

        /// <summary>
        /// There is no equality check here, so assigning true a second time still raises a change
        /// notification.
        /// </summary>
        public bool? DialogResult
        {
            get => _dialogResult;
            set
            {
                _dialogResult = value;
                RaisePropertyChanged(nameof(DialogResult));
            }
        }

        private bool _downloadCheck;
        public bool DownloadCheck
        {
            get => _downloadCheck;
            set
            {
                if (_downloadCheck == value)
                {
                    return;
                }

                _downloadCheck = value;
                RaisePropertyChanged(nameof(DownloadCheck));
            }
        }

        private bool _writeCheck;
        public bool WriteCheck
        {
            get => _writeCheck;
            set
            {
                if (_writeCheck == value)
                {
                    return;
                }

                _writeCheck = value;
                RaisePropertyChanged(nameof(WriteCheck));
            }
        }

        private RelayCommand _oKFileCommand;

        public RelayCommand OkCommand => _oKFileCommand ?? (_oKFileCommand = new RelayCommand(ExecuteOkCommand));

        private void ExecuteOkCommand()
        {
            DialogResult = true;
        }
    }
}
