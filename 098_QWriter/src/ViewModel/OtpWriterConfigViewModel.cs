/*
 * Presents a writer's stored configuration as bindable values: chip name, checksum, rolling-code
 * and enforce-program settings, and remaining write count. The constructor copies these once
 * through InitialProperties. It also keeps the OtpWriterConfigData so that OpenRollingCodeCommand
 * can show the rolling-code settings later. NY8-family chips open a dialog on the config's
 * RollingCodeConfig, and other families get a plain text summary in a message box.
 */
using System.Text;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Quaneno.QWriter.Core;
using Quaneno.USBClassLibrary;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Util;
using Q_Writer.Model;
using Q_Writer.View;

namespace Q_Writer.ViewModel
{
    public class OtpWriterConfigViewModel : ViewModelBase
    {
        /// <summary>
        /// Kept after construction only for OpenRollingCodeCommand.
        /// </summary>
        private OtpWriterConfigData _otpWriterConfigData;

        private string _chipName;
        private string _codeChecksum;
        private bool _isSupportRollingCode;
        private bool _rollingCode;
        private bool _isSupportEnforceProgram;
        private bool _enforceProgram;
        private bool _hasWritingTime;
        private string _remainWritingTimes;

        private RelayCommand _openRollingCodeCommand;

        public OtpWriterConfigViewModel(OtpWriterConfigData writerConfigData)
        {
            InitialProperties(writerConfigData);
        }

        private void InitialProperties(OtpWriterConfigData writerConfigData)
        {
            _otpWriterConfigData = writerConfigData;

            // The support flags depend on the chip family alone, not on the rolling-code or
            // enforce-program values assigned below.
            IsSupportRollingCode = ChipInformationService.SupportRollingCode(writerConfigData.Chip.Family);
            IsSupportEnforceProgram = ChipInformationService.SupportEnforceProgram(writerConfigData.Chip.Family);

            // SPI flash mode shows the fixed name "SPI Flash" and does not use Chip for the name,
            // though Chip.Family is still read for the flags above.
            ChipName = writerConfigData.IsSpiFlashMode ? "SPI Flash" :
                Helper.ChangeDisplayBodyName(OtpUtils.ConvertChipName(writerConfigData.Chip));
            CodeChecksum = writerConfigData.CodeChecksum;
            // Reflects whether rolling code is enabled in the config, independent of
            // IsSupportRollingCode.
            RollingCode = writerConfigData.RollingCodeConfig.Enable;
            EnforceProgram = writerConfigData.SupportEnforceProgram;
            // Without WritingTimesInfo, HasWritingTime stays false and RemainWritingTimes stays
            // null.
            if (writerConfigData.WritingTimesInfo != null)
            {
                HasWritingTime = writerConfigData.WritingTimesInfo.HasDownloadTimeId;
                RemainWritingTimes = writerConfigData.WritingTimesInfo.WritingTimes.ToString();
            }
        }

        /// <summary>
        /// Each property below stores its field and raises PropertyChanged only when the value
        /// differs from the stored one.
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

        public bool IsSupportRollingCode
        {
            get { return _isSupportRollingCode; }
            set
            {
                if (_isSupportRollingCode == value) return;
                _isSupportRollingCode = value;
                RaisePropertyChanged("_isSupportRollingCode");
            }
        }

        public bool RollingCode
        {
            get { return _rollingCode; }
            set
            {
                if (_rollingCode == value) return;
                _rollingCode = value;
                RaisePropertyChanged("RollingCode");
            }
        }

        public bool IsSupportEnforceProgram
        {
            get { return _isSupportEnforceProgram; }
            set
            {
                if (_isSupportEnforceProgram == value) return;
                _isSupportEnforceProgram = value;
                RaisePropertyChanged("_isSupportEnforceProgram");
            }
        }

        public bool EnforceProgram
        {
            get { return _enforceProgram; }
            set
            {
                if (_enforceProgram == value) return;
                _enforceProgram = value;
                RaisePropertyChanged("EnforceProgram");
            }
        }

        public bool HasWritingTime
        {
            get { return _hasWritingTime; }
            set
            {
                if (_hasWritingTime == value) return;
                _hasWritingTime = value;
                RaisePropertyChanged("HasWritingTime");
            }
        }

        public string RemainWritingTimes
        {
            get { return _remainWritingTimes; }
            set
            {
                if (_remainWritingTimes == value) return;
                _remainWritingTimes = value;
                RaisePropertyChanged("RemainWritingTimes");
            }
        }

        public RelayCommand OpenRollingCodeCommand
        {
            get { return _openRollingCodeCommand ?? (_openRollingCodeCommand = new RelayCommand(ExecuteOpenRollingCodeCommand)); }
        }

        /// <summary>
        /// Chooses by chip family. NY8 chips get a dialog whose view model is built from the
        /// config's RollingCodeConfig. Any other family gets a read-only summary.
        /// </summary>
        private void ExecuteOpenRollingCodeCommand()
        {
            if (_otpWriterConfigData.Chip.Family == Quaneno.Core.ChipFamily.NY8)
            {
                var viewModel = new UploadNY8RollingCodeViewModel(_otpWriterConfigData.RollingCodeConfig, true);
                DialogService.ShowDialog<NY8RollingCode>(this, viewModel, true);
            }
            else
            {
                // Builds one "Name : value" line per insert field, for example "Start Value : 10",
                // then adds the repeat flag as Enable or Disable. The text is only displayed.
                var insert = _otpWriterConfigData.RollingCodeConfig.InsertValue;
                var message = new StringBuilder();
                message.AppendLine(string.Format("Start Value : {0}", insert.StartValue));
                message.AppendLine(string.Format("End Value : {0}", insert.EndValue));
                message.AppendLine(string.Format("Current Value : {0}", insert.CurrentValue));
                message.AppendLine(string.Format("Step Value : {0}", insert.StepValue));
                var enableText = _otpWriterConfigData.RollingCodeConfig.RepeatRollingCode ? "Enable" : "Disable";
                message.AppendLine("Repeat Rolling Code : " + enableText);
                MessageBoxService.ShowMessage(message.ToString());
            }
        }
    }
}
