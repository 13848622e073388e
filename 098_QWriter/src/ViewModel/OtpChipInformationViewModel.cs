/*
 * Turns an OtpChipInformation read from a device into display strings and support flags for a chip
 * information view. The constructor picks one of two fill paths. A chip with a valid OtpId fills
 * every property through InitialIcProperties. An SPI flash part gets only a name and has the four
 * support flags cleared through InitialSpiProperties. Every property setter skips notification
 * when the new value equals the stored one.
 */
using GalaSoft.MvvmLight;
using Quaneno.Core;
using Quaneno.QWriter.Core;
using Quaneno.QWriter.Core.Factory;
using Quaneno.USBClassLibrary;
using Quaneno.USBClassLibrary.Core;
using Quaneno.Util;

namespace Q_Writer.ViewModel
{
    public class OtpChipInformationViewModel : ViewModelBase
    {
        private string _chipName;
        private bool _isSupportProtect;
        private bool _isSupportCodeChecksum;
        private bool _isSupportRollingCode;
        private bool _isSupportEnforceProgram;

        private string _codeChecksum;
        private string _protect;
        private string _rollingCode;
        private string _enforceProgram;
        private string _releaseMode;
        private bool _engineerMode;
        private bool _supportISP;
        private string _ispEnable;

        /// <summary>
        /// OtpId takes priority, so a chip with a valid id never reaches the SPI path even if
        /// SpiFlash is also set. When the id is Invalid and SpiFlash is null, only EngineerMode is
        /// assigned; the text properties stay null and the flags stay false.
        /// </summary>
        public OtpChipInformationViewModel(OtpChipInformation otpChipInfo, IDevice device, bool engineerMode)
        {
            EngineerMode = engineerMode;

            if (otpChipInfo.OtpId != OtpId.Invalid)
            {
                InitialIcProperties(otpChipInfo, device);
                return;
            }

            if (otpChipInfo.SpiFlash != null)
            {
                InitialSpiProperties(otpChipInfo);
            }
        }

        /// <summary>
        /// Fills every chip property from the read-back information. The device is used only to ask
        /// the device layer whether rolling-code bits can be shown.
        /// </summary>
        private void InitialIcProperties(OtpChipInformation otpChipInfo, IDevice device)
        {
            ChipName = Helper.ChangeDisplayBodyName(otpChipInfo.OtpId.GetDescription());

            IsSupportProtect = true;
            Protect = otpChipInfo.Protected ? "Yes" : "No";

            IsSupportCodeChecksum = otpChipInfo.SupportCodeChecksum;
            // There are three outcomes. A supported and present checksum is shown as hex, a
            // supported but absent one gives "No Code Checksum", and an unsupported one gives "Not
            // Support".
            if (otpChipInfo.SupportCodeChecksum && otpChipInfo.HasCodeChecksum)
            {
                // A stored checksum of 0 is reported as "Fail". Otherwise X6 pads to six uppercase
                // hex digits, so 0x1A2B becomes "001A2B"; a value above 0xFFFFFF prints more
                // digits.
                CodeChecksum = otpChipInfo.CodeChecksum == 0 ? "Fail" : otpChipInfo.CodeChecksum.ToString("X6");
            }
            else if (IsSupportCodeChecksum)
            {
                CodeChecksum = "No Code Checksum";
            }
            else
            {
                CodeChecksum = "Not Support";
            }

            // Both the chip and the connected device type must support rolling code; the device
            // side is answered by the object DeviceFactory returns for this device.
            IsSupportRollingCode = otpChipInfo.SupportRollingCode && DeviceFactory.GetDevice(device).SupportShowRollingCodebit;
            // Set regardless of IsSupportRollingCode, so the text reads "Yes" or "No" even when
            // rolling code is reported as unsupported.
            RollingCode = otpChipInfo.HasRollindCode ? "Yes" : "No";

            IsSupportEnforceProgram = otpChipInfo.SupportEnforceProgram;
            if (otpChipInfo.SupportEnforceProgram)
            {
                EnforceProgram = otpChipInfo.EnforceProgram ? "Yes" : "No";
            }
            else
            {
                EnforceProgram = "Not Support";
            }

            if (otpChipInfo.SupportReleaseMode)
            {
                // Within a supporting chip, true maps to "Internal Release" and false to
                // "Beta/Special".
                ReleaseMode = otpChipInfo.ReleaseMode ? "Internal Release" : "Beta/Special";
            }
            else
            {
                ReleaseMode = "Not Support";
            }

            // SupportISP and ISPEnable are filled independently: the enable text is set even when
            // ISP is not supported.
            SupportISP = otpChipInfo.SupportISP;
            ISPEnable = otpChipInfo.ISP_Enable ? "Enable" : "Disable";
        }

        /// <summary>
        /// SPI flash parts get a name only. Protect, CodeChecksum, RollingCode, EnforceProgram,
        /// ReleaseMode and ISPEnable stay null, and SupportISP is left unchanged.
        /// </summary>
        private void InitialSpiProperties(OtpChipInformation otpChipInfo)
        {
            ChipName = Helper.ChangeDisplayBodyName(otpChipInfo.SpiFlash.Description);

            IsSupportProtect = false;
            IsSupportCodeChecksum = false;
            IsSupportRollingCode = false;
            IsSupportEnforceProgram = false;
        }

        /// <summary>
        /// Each property below stores its field and raises PropertyChanged under its own name only
        /// when the value differs from the stored one, so assigning the same value again is silent.
        /// </summary>
        public string ChipName
        {
            get { return _chipName; }
            set
            {
                if (_chipName == value) return;
                _chipName = value;
                RaisePropertyChanged("ChipName");
            }
        }

        public bool IsSupportProtect
        {
            get { return _isSupportProtect; }
            set
            {
                if (_isSupportProtect == value) return;
                _isSupportProtect = value;
                RaisePropertyChanged("IsSupportProtect");
            }
        }

        public bool IsSupportCodeChecksum
        {
            get { return _isSupportCodeChecksum; }
            set
            {
                if (_isSupportCodeChecksum == value) return;
                _isSupportCodeChecksum = value;
                RaisePropertyChanged("IsSupportCodeChecksum");
            }
        }

        public bool IsSupportRollingCode
        {
            get { return _isSupportRollingCode; }
            set
            {
                if (_isSupportRollingCode == value) return;
                _isSupportRollingCode = value;
                RaisePropertyChanged("IsSupportRollingCode");
            }
        }

        public bool IsSupportEnforceProgram
        {
            get { return _isSupportEnforceProgram; }
            set
            {
                if (_isSupportEnforceProgram == value) return;
                _isSupportEnforceProgram = value;
                RaisePropertyChanged("IsSupportEnforceProgram");
            }
        }


        public string CodeChecksum
        {
            get { return _codeChecksum; }
            set
            {
                if (_codeChecksum == value) return;
                _codeChecksum = value;
                RaisePropertyChanged("CodeChecksum");
            }
        }

        public string Protect
        {
            get { return _protect; }
            set
            {
                if (_protect == value) return;
                _protect = value;
                RaisePropertyChanged("Protect");
            }
        }

        public string RollingCode
        {
            get { return _rollingCode; }
            set
            {
                if (_rollingCode == value) return;
                _rollingCode = value;
                RaisePropertyChanged("RollingCode");
            }
        }

        public string EnforceProgram
        {
            get { return _enforceProgram; }
            set
            {
                if (_enforceProgram == value) return;
                _enforceProgram = value;
                RaisePropertyChanged("EnforceProgram");
            }
        }

        public string ReleaseMode
        {
            get { return _releaseMode; }
            set
            {
                if (_releaseMode == value) return;
                _releaseMode = value;
                RaisePropertyChanged("ReleaseMode");
            }
        }

        /// <summary>
        /// Comes straight from the constructor argument and is set before either fill path runs.
        /// </summary>
        public bool EngineerMode
        {
            get { return _engineerMode; }
            set
            {
                if (_engineerMode == value) return;
                _engineerMode = value;
                RaisePropertyChanged("EngineerMode");
            }
        }

        public bool SupportISP
        {
            get { return _supportISP; }
            set
            {
                if (_supportISP == value) return;
                _supportISP = value;
                RaisePropertyChanged("SupportISP");
            }
        }

        public string ISPEnable
        {
            get { return _ispEnable; }
            set
            {
                if (_ispEnable == value) return;
                _ispEnable = value;
                RaisePropertyChanged("ISPEnable");
            }
        }
    }
}
