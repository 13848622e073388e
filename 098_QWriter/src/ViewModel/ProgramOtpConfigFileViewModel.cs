/*
 * Presents, read-only, the details of a bin file and its OTP config file. The constructor copies
 * everything it shows at once: the IC body, the code number, the code and file checksums, and the
 * trim VDD and oscillator offset as description strings. The properties only store values and
 * notify on change. ProgramCommand does nothing but set DialogResult to true, so it performs no
 * programming itself.
 */
namespace Q_Writer.ViewModel
{
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using Quaneno.Bin.Core;
    using Quaneno.QWriter.Core;
    using Quaneno.Configure.Core;
    using Quaneno.Core;
    using Quaneno.Util;

    public class ProgramOtpConfigFileViewModel : ViewModelBase
    {
        private bool? _dialogResult;
        private string _icBody;
        private string _codeNumber;
        private string _codeChecksum;
        private string _fileChecksum;
        private string _trimVdd;
        private string _trimOsc;
        private RelayCommand _programCommand;

        /// <summary>
        /// binFile supplies the checksums and otpConifgFile supplies the rest; both must be
        /// non-null, since each is dereferenced here.
        /// </summary>
        public ProgramOtpConfigFileViewModel(absBinFile binFile, OTPConifgFile otpConifgFile)
        {
            // The body string is resolved to an OTP. An unknown one is shown as the raw body text,
            // and a known one as its id's description.
            var otp = OtpManager.GetBody(otpConifgFile.Body);
            this.IcBody = otp.Id == OtpId.Unknown ? otpConifgFile.Body : otp.Id.GetDescription();
            this.CodeNumber = otpConifgFile.CodeNumber;
            this.CodeChecksum = binFile.Checksum;
            this.FileChecksum = binFile.FileChecksum;
            // TrimVDD is reached through a cast to ConfigData, and both trim values are turned
            // into their description text for display.
            this.TrimVdd = ((ConfigData)otpConifgFile).TrimVDD.GetDescription();
            this.TrimOsc = otpConifgFile.TrimOffset.GetDescription();
        }
        
        /// <summary>
        /// There is no equality check, so every assignment raises PropertyChanged.
        /// </summary>
        public bool? DialogResult
        {
            get
            {
                return this._dialogResult;
            }

            set
            {
                this._dialogResult = value;
                this.RaisePropertyChanged("DialogResult");
            }
        }

        /// <summary>
        /// Each text property below returns early when the value is unchanged, so PropertyChanged
        /// fires only on real changes.
        /// </summary>
        public string IcBody
        {
            get
            {
                return this._icBody;
            }

            set
            {
                if (this._icBody == value)
                {
                    return;
                }

                this._icBody = value;
                this.RaisePropertyChanged("IcBody");
            }
        }

        public string CodeNumber
        {
            get
            {
                return this._codeNumber;
            }

            set
            {
                if (this._codeNumber == value)
                {
                    return;
                }

                this._codeNumber = value;
                this.RaisePropertyChanged("CodeNumber");
            }
        }

        public string CodeChecksum
        {
            get
            {
                return this._codeChecksum;
            }

            set
            {
                if (this._codeChecksum == value)
                {
                    return;
                }

                this._codeChecksum = value;
                this.RaisePropertyChanged("CodeChecksum");
            }
        }

        public string FileChecksum
        {
            get
            {
                return this._fileChecksum;
            }

            set
            {
                if (this._fileChecksum == value)
                {
                    return;
                }

                this._fileChecksum = value;
                this.RaisePropertyChanged("FileChecksum");
            }
        }

        public string TrimVdd
        {
            get
            {
                return this._trimVdd;
            }

            set
            {
                if (this._trimVdd == value)
                {
                    return;
                }

                this._trimVdd = value;
                this.RaisePropertyChanged("TrimVdd");
            }
        }

        public string TrimOsc
        {
            get
            {
                return this._trimOsc;
            }

            set
            {
                if (this._trimOsc == value)
                {
                    return;
                }

                this._trimOsc = value;
                this.RaisePropertyChanged("TrimOsc");
            }
        }

        /// <summary>
        /// The command is created on first access and reused afterwards, so bindings always get the
        /// same instance.
        /// </summary>
        public RelayCommand ProgramCommand
        {
            get
            {
                return this._programCommand ?? (this._programCommand = new RelayCommand(this.ExecuteProgramCommand));
            }
        }

        /// <summary>
        /// Only sets a positive DialogResult; nothing here validates or writes the data shown.
        /// </summary>
        private void ExecuteProgramCommand()
        {
            this.DialogResult = true;
        }

    }
}
