/*
 * Runs a normal, non-CP download of a bin file to an OTP writer. ActionBody checks the writer, a
 * non-null bin file and the license rule for the target OTP, then switches the device out of CP
 * download mode. It tries the writing-time download service first. NormalDownloadAction runs a
 * plain download-and-program command only when that service reports it did not handle the job. On
 * either path, EngineerMode makes OutputOtpFile write the OTP image, and for SPI flash pack files
 * the SPI image, next to the bin file.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.QWriter.Core;
using Quaneno.QWriter.Core.Factory;
using Quaneno.USBClassLibrary;
using Quaneno.USBClassLibrary.Util;
using BinFileUtility = Quaneno.Bin.Utils.BinFileUtility;
using BinFileFactory = Quaneno.USBClassLibrary.Util.BinFileFactory;
using Quaneno.Windows;
using System;
using System.IO;
using System.Linq;

namespace Quaneno.QWriter.Actions
{
    public class OtpDownloadAction : OtpDeviceActionBase
    {
        public OtpDownloadAction(IDevice device, OtpSelectResult targetOtpResult) : base(device)
        {
            this.TargetOtpResult = targetOtpResult;
        }

        internal OtpSelectResult TargetOtpResult { get; }

        protected override ActionResult ActionBody(absBinFile binfile, WriterConfigData configData)
        {
            //1.檢查燒錄器是否存在
            if (!CheckOtpDeviceExist())
                return new ActionResult(MessageTable.OTP_WRITER_NOT_CONNECTED);

            if (binfile == null)
                return new ActionResult(MessageTable.BIN_FILE_INVALIDE);
            // A bin file that breaks the license rule for the target OTP is rejected before the
            // device mode is touched.
            if (!BinFileUtility.CheckLicenseRule(binfile, this.TargetOtpResult.TargetOtp))
                return new ActionResult(MessageTable.CyberonVrError);
            //非Cp版本則切換到非CP版本
            var device = DeviceFactory.GetDevice(this.OtpDevice);
            // CP mode is cleared so the download below runs in normal mode even if an earlier CP
            // download left it on.
            device.CpDownloadMode(false);

            //2.是否支援WritingTimesInfo
            WritingTimeDeviceResult result = WritingTimeDeviceActionService.Download(this.OtpDevice, binfile, configData, this.TargetOtpResult.TargetOtp, this.TargetOtpResult.DownloadOtpId, this.TargetOtpResult.DownloadOtpRevision);
            // When ExecuteWritingTime is true the service has already run the command. A null
            // DeviceResult gives OtpDeviceDownloadOk false.
            if (result.ExecuteWritingTime)
            {
                //顯示Action結果
                if (EngineerMode)
                    OutputOtpFile(binfile, configData, this.OtpDevice);
                return new ActionResult(result.DeviceResult)
                {
                    OtpDeviceDownloadOk = result.DeviceResult != null && result.DeviceResult.Success
                };
            }
            //3.無法支援將無法使用WritingtimesInfo
            return NormalDownloadAction(binfile,configData);
        }

        private ActionResult NormalDownloadAction(absBinFile binfile, WriterConfigData configData)
        {
            // Rolling code is switched off on the shared configData when the device cannot apply
            // it to this bin file, and it stays off after this action.
            if (!DeviceFactory.GetDevice(this.OtpDevice).SupportRollingCode(binfile))
                configData.RollingCode.Enable = false;

            ActionType actionType = ActionType.Download | ActionType.Program;
            if (configData.DeviceAction.ExternalMemoryAction.Enable)
                actionType |= ActionType.ExternalMemory;
            //OTP燒錄
            configData.WritingTimesInfo = new WritingTimesInfo();
            // An empty WritingTimesInfo is set just before this call, so values left by an earlier
            // action do not reach the command.
            IDeviceResult result = this.OtpDevice.Execute(actionType, this.TargetOtpResult.DownloadOtpId, binfile, configData, this.TargetOtpResult.DownloadOtpRevision);
            //顯示Action結果
            if (EngineerMode)
                OutputOtpFile(binfile, configData, this.OtpDevice);
            return new ActionResult(result)
            {
                OtpDeviceDownloadOk = result != null && result.Success
            };
        }

        /// <summary>
        /// Unlike the CP variant, this writes no .twncp file, and it still tries the .spi output
        /// when the OTP buffer lookup fails.
        /// </summary>
        private void OutputOtpFile(absBinFile binfile, IConfigData configData, IOTPDevice device)
        {
            string fileName = Path.ChangeExtension(binfile.FilePath, ".otp");
            if (SystemInfo.AreAccessRulesProtected(fileName) && !SystemInfo.IsUserAdministrator)
                throw new Exception(string.Format(MessageTable.CREATE_FILE_DENIED, fileName));
            if (File.Exists(fileName))
                File.Delete(fileName);
            //輸出OTP檔
            var otpId = this.TargetOtpResult.DownloadOtpId;
            var chipRevision = this.TargetOtpResult.DownloadOtpRevision;
            // With no OTP id chosen, the attached chip is queried. If that query fails, NONE and
            // the stored revision are used.
            if (otpId == OtpId.NONE && (device != null))
            {
                var getChipResult = device.GetChip(out var otp);
                if (getChipResult.Success)
                {
                    otpId = otp.Id;
                    chipRevision = otp.Revision;
                }
            }
            var result = chipRevision == ChipRevision.NONE ? binfile.GetOtpBuffer(otpId, configData) : binfile.GetOtpBuffer(otpId, chipRevision, configData);
            if (result.Ok)
            {
                // The buffer is copied element by element into a new array of the same length.
                byte[] data = new byte[result.Buffer.Length];
                for (int i = 0; i < result.Buffer.Length; i++)
                    data[i] = result.Buffer[i];
                File.WriteAllBytes(fileName, data);
            }
            //Spi Flash pack file會同時輸出spi檔
            if (binfile.IsSpiFlashPackFile)
            {
                var spiBufferResult = BinFileFactory.GetSPIBuffer(binfile, out var spiBuffer, out var spiConfigData);
                if (spiBufferResult.Ok)
                {
                    string spiFileName = Path.ChangeExtension(binfile.FilePath, ".spi");
                    if (File.Exists(spiFileName))
                        File.Delete(spiFileName);
                    File.WriteAllBytes(spiFileName, spiBuffer.ToArray());
                }
            }
        }
    }
}
