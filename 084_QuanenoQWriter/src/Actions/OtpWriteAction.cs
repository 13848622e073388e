/*
 * Performs a combined write on an OTP writer: an optional download followed by the actions chosen
 * in the device settings. ActionBody checks the writer, the bin file and the license rule, leaves
 * CP mode, and tries the writing-time write service first. If that service does not handle the
 * job, NormalWriteAction runs the download (when requested) and then the configured actions
 * itself. On both paths StartOperationOtpProgressValueChanged is attached to the device's progress
 * event. It uses _currentStatus to log each phase message once, on entry.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.QWriter.Core;
using Quaneno.QWriter.Core.Factory;
using Quaneno.USBClassLibrary;
using Quaneno.USBClassLibrary.Util;
using BinFileUtility = Quaneno.Bin.Utils.BinFileUtility;
using Quaneno.Util;

namespace Quaneno.QWriter.Actions
{
    public class OtpWriteAction : OtpDeviceActionBase
    {
        /// <summary>
        /// Decides whether a download comes before the configured actions. It must also be true for
        /// OtpDeviceDownloadOk to be reported as true.
        /// </summary>
        private readonly bool _executeDownload;
        /// <summary>
        /// Last status seen by the progress handlers. Each new status is compared with it, so a
        /// phase message is logged only when that phase starts. It begins at the enum's default
        /// value.
        /// </summary>
        private DownloadStatus _currentStatus;

        #region Create & Destroy
        public OtpWriteAction(IDevice otpDevice, OtpSelectResult targetOtpResult, bool executeDownload) : base(otpDevice)
        {
            this.TargetOtpResult = targetOtpResult;
            _executeDownload = executeDownload;
        }

        internal OtpSelectResult TargetOtpResult { get; }
        #endregion

        #region Function
        protected override ActionResult ActionBody(absBinFile binfile, WriterConfigData configData)
        {
            //1.檢查燒錄器是否存在
            if (!CheckOtpDeviceExist())
                return new ActionResult(MessageTable.OTP_WRITER_NOT_CONNECTED);

            if (binfile == null)
                return new ActionResult(MessageTable.BIN_FILE_INVALIDE);
            if (!BinFileUtility.CheckLicenseRule(binfile, this.TargetOtpResult.TargetOtp))
                return new ActionResult(MessageTable.CyberonVrError);

            //非Cp版本則切換到非CP版本
            var device = DeviceFactory.GetDevice(this.OtpDevice);
            device.CpDownloadMode(false);

            //2.是否支援WritingTimesInfo
            ProgressValueEventHandle progressHandler = new ProgressValueEventHandle(StartOperationOtpProgressValueChanged);
            this.OtpDevice.ProgressValueChanged += progressHandler;
            var result = WritingTimeDeviceActionService.Write(OtpDevice, binfile, configData, this.TargetOtpResult.TargetOtp, this.TargetOtpResult.DownloadOtpId, this.TargetOtpResult.DownloadOtpRevision, _executeDownload);
            this.OtpDevice.ProgressValueChanged -= progressHandler;
            // OtpDeviceDownloadOk needs a non-null, successful result and a requested download, so
            // a successful write with no download reports false.
            if (result.ExecuteWritingTime)
            {
                //顯示Action結果
                return new ActionResult(result.DeviceResult)
                {
                    OtpDeviceDownloadOk = result.DeviceResult != null && result.DeviceResult.Success && this._executeDownload,
                    //設定是否為Free Sample
                    IsFreeSample = result.IsFreeSampleProgram,
                    RemainProgramTimes = result.RemainProgramTimes,
                    ShowWriteAction = true
                };
            }
            //3.無法支援將無法使用WritingtimesInfo
            return NormalWriteAction(binfile, configData);
        }
        private ActionResult NormalWriteAction(absBinFile binfile, WriterConfigData configData)
        {
            // Rolling code is switched off on the shared configData, for this and later uses, when
            // the device cannot apply it to the bin file.
            if (!DeviceFactory.GetDevice(OtpDevice).SupportRollingCode(binfile))
                configData.RollingCode.Enable = false;
            ProgressValueEventHandle progressHandler = new ProgressValueEventHandle(StartOperationOtpProgressValueChanged);
            this.OtpDevice.ProgressValueChanged += progressHandler;
            //OTP燒錄
            bool externalMemoryUsed = configData.DeviceAction.ExternalMemoryAction.Enable;
            IDeviceResult result = null;
            // The download step uses Download|Program, plus ExternalMemory when enabled, with an
            // empty WritingTimesInfo so no earlier values are carried over.
            if (_executeDownload)
            {
                ActionType actionType = ActionType.Download | ActionType.Program;
                if (externalMemoryUsed)
                    actionType |= ActionType.ExternalMemory;
                configData.WritingTimesInfo = new WritingTimesInfo();
                result = this.OtpDevice.Execute(actionType, TargetOtpResult.DownloadOtpId, binfile, configData, this.TargetOtpResult.DownloadOtpRevision);
            }
            // The configured actions run when no download was requested or after a successful
            // download. A failed or null download result skips them and is returned as is.
            if (!_executeDownload || (result != null && result.Success))
            {
                // The flag set comes from OtpUtils.GetActionType on DeviceAction, and no chip id
                // or revision is passed.
                ActionType actionType = OtpUtils.GetActionType(configData.DeviceAction);
                result = this.OtpDevice.Execute(actionType, OtpId.NONE, binfile, configData, ChipRevision.NONE);
            }
            // The handler is detached before the result is built.
            this.OtpDevice.ProgressValueChanged -= progressHandler;
            //顯示Action結果
            return new ActionResult(result)
            {
                OtpDeviceDownloadOk = result != null && result.Success && this._executeDownload,
                ShowWriteAction = true
            };
        }
        #endregion
        #region Coding
        /// <summary>
        /// Logs the download line, with the device name, on the first Downloading event and the
        /// blank-check line on the first OtpBlankChecking event. For example, Downloading at 10, 50
        /// and 100 logs the download line once and then OK at 100.
        /// </summary>
        private void StartOperationOtpProgressValueChanged(ProgressEventArgs args)
        {
            if (args.Status == DownloadStatus.Downloading && _currentStatus != DownloadStatus.Downloading)
                LogMessage(string.Format(MessageTable.WriteDownloadBin, this.DeviceName));
            if (args.Status == DownloadStatus.OtpBlankChecking && _currentStatus != DownloadStatus.OtpBlankChecking)
                LogMessage(LanguageMessage.GetMessageString("T0081"));
            _currentStatus = args.Status;
            // OK is logged only for the two phases above. StatusValue 100 in any other status logs
            // nothing here.
            if (args.StatusValue == 100)
                if (args.Status == DownloadStatus.Downloading || args.Status == DownloadStatus.OtpBlankChecking)
                    LogMessage(MessageTable.OK, true);
        }

        /// <summary>
        /// Logs a message when each phase starts. External statuses without a suffix name SPI, and
        /// those ending in 1 name I2C.
        /// </summary>
        private void OtpProgressValueChanged(ProgressEventArgs args)
        {

            // The else-if chain logs at most one entry message per event, and only when the status
            // differs from the previous one.
            if (args.Status == DownloadStatus.Downloading && _currentStatus != DownloadStatus.Downloading)
                LogMessage(string.Format(MessageTable.WriteDownloadBin, this.DeviceName));
            else if (args.Status == DownloadStatus.Erasing && _currentStatus != DownloadStatus.Erasing)
                LogMessage(EnumEx.GetDescription(ChipType.OTP) + " " + MessageTable.Erasing);
            else if (args.Status == DownloadStatus.BlankChecking && _currentStatus != DownloadStatus.BlankChecking)
                LogMessage(MessageTable.BlankChecking);
            else if (args.Status == DownloadStatus.Programming && _currentStatus != DownloadStatus.Programming)
                LogMessage(MessageTable.Programming);
            else if (args.Status == DownloadStatus.Verifying && _currentStatus != DownloadStatus.Verifying)
                LogMessage(MessageTable.Verifying);
            else if (args.Status == DownloadStatus.Protecting && _currentStatus != DownloadStatus.Protecting)
                LogMessage(MessageTable.Protecting);
            else if (args.Status == DownloadStatus.ExternalBlankChecking)
            {
                if (_currentStatus != DownloadStatus.ExternalBlankChecking)
                    LogMessage(string.Format(MessageTable.ExternalBlankCheck, EnumEx.GetDescription(ExternalMemoryType.SPI)));
            }
            else if (args.Status == DownloadStatus.ExternalErasing)
            {
                if (_currentStatus != DownloadStatus.ExternalErasing)
                    LogMessage(string.Format(MessageTable.ExternalErasing, EnumEx.GetDescription(ExternalMemoryType.SPI)));
            }
            else if (args.Status == DownloadStatus.ExternalProgramming)
            {
                if (_currentStatus != DownloadStatus.ExternalProgramming)
                    LogMessage(string.Format(MessageTable.ExternalProgramming, EnumEx.GetDescription(ExternalMemoryType.SPI)));

            }
            else if (args.Status == DownloadStatus.ExternalVerifying)
            {
                if (_currentStatus != DownloadStatus.ExternalVerifying)
                    LogMessage(string.Format(MessageTable.ExternalVerifying, EnumEx.GetDescription(ExternalMemoryType.SPI)));

            }
            else if (args.Status == DownloadStatus.ExternalBlankChecking1)
            {
                if (_currentStatus != DownloadStatus.ExternalBlankChecking1)
                    LogMessage(string.Format(MessageTable.ExternalBlankCheck, EnumEx.GetDescription(ExternalMemoryType.I2C)));
            }
            else if (args.Status == DownloadStatus.ExternalErasing1)
            {
                if (_currentStatus != DownloadStatus.ExternalErasing1)
                    LogMessage(string.Format(MessageTable.ExternalErasing, EnumEx.GetDescription(ExternalMemoryType.I2C)));
            }
            else if (args.Status == DownloadStatus.ExternalProgramming1)
            {
                if (_currentStatus != DownloadStatus.ExternalProgramming1)
                    LogMessage(string.Format(MessageTable.ExternalProgramming, EnumEx.GetDescription(ExternalMemoryType.I2C)));

            }
            else if (args.Status == DownloadStatus.ExternalVerifying1)
            {
                if (_currentStatus != DownloadStatus.ExternalVerifying1)
                    LogMessage(string.Format(MessageTable.ExternalVerifying, EnumEx.GetDescription(ExternalMemoryType.I2C)));
            }
            _currentStatus = args.Status;
            // OK is logged whenever StatusValue reaches 100, except for the Endup and EnduP
            // statuses.
            if (args.StatusValue == 100 && args.Status != DownloadStatus.Endup && args.Status != DownloadStatus.EnduP)
                LogMessage(MessageTable.OK, true);
            
            // TotalValue 100 during an on-chip phase logs the finished write to the OTP IC. The
            // two blocks below do the same for the SPI and I2C phases.
            if (args.Status == DownloadStatus.Erasing || args.Status == DownloadStatus.BlankChecking || args.Status == DownloadStatus.Programming || args.Status == DownloadStatus.Verifying || args.Status == DownloadStatus.Protecting)
            {
                if (args.TotalValue == 100)

                   LogMessage(MessageTable.WriteToOtp + " " + MessageTable.OtpIC + MessageTable.Period);
            }
            if (args.Status == DownloadStatus.ExternalBlankChecking || args.Status == DownloadStatus.ExternalErasing || args.Status == DownloadStatus.ExternalProgramming || args.Status == DownloadStatus.ExternalVerifying)
            {
                if (args.TotalValue == 100)
                    LogMessage(MessageTable.WriteToOtp + " " + EnumEx.GetDescription(ExternalMemoryType.SPI) + MessageTable.Period);
            }
            if (args.Status == DownloadStatus.ExternalBlankChecking1 || args.Status == DownloadStatus.ExternalErasing1 || args.Status == DownloadStatus.ExternalProgramming1 || args.Status == DownloadStatus.ExternalVerifying1)
            {
                if (args.TotalValue == 100)
                    LogMessage(MessageTable.WriteToOtp + " " + EnumEx.GetDescription(ExternalMemoryType.I2C) + MessageTable.Period);
            }
        }
        #endregion
    }
}
