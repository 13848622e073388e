/*
 * Runs a CP download on an OTP writer. ActionBody checks that the writer is connected and supports
 * CP. CpUserActionBody then rejects writing-time bin files, switches the device into CP download
 * mode, builds a fresh WritingTimesInfo from the supplied CpWritingTimesInfo and executes one
 * combined download-and-program command. Afterwards it locks the select key and sets the buzzer
 * tone. When EngineerMode or TaiwanCpMode is set, it writes files next to the bin file: a
 * .twncpcfg setting file and, through OutputOtpFile, .otp and .twncp files, plus a .spi file for
 * SPI flash pack files.
 */
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Utils;
using Quaneno.Configure.Core;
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
    public class OtpCpDownloadAction : OtpDeviceActionBase
    {
        /// <summary>
        /// Stores the chosen OTP target, the config file that writes the .twncpcfg output, the CP
        /// writing-times info that seeds WritingTimesInfo and goes back in the result, and whether
        /// the Taiwan CP files are produced outside EngineerMode.
        /// </summary>
        public OtpCpDownloadAction(IDevice device, OtpSelectResult targetOtpResult, OTPConifgFile otpConifgFile, CpWritingTimesInfo cpWritingTimesInfo, bool taiwanCpMode) : base(device)
        {
            this.TargetOtpResult = targetOtpResult;
            this.OtpConifgFile = otpConifgFile;
            this.TaiwanCpMode = taiwanCpMode;
            this.CpWritingTimesInfo = cpWritingTimesInfo;
        }

        /// <summary>
        /// Supplies DownloadOtpId and DownloadOtpRevision, which are passed to Execute and also
        /// select the OTP buffer for the output files.
        /// </summary>
        internal OtpSelectResult TargetOtpResult { get; }

        public bool TaiwanCpMode { get; }

        public OTPConifgFile OtpConifgFile { get; }

        internal CpWritingTimesInfo CpWritingTimesInfo { get; }

        #region Function

        /// <summary>
        /// The gate checks run before any device mode change, so a missing writer or a device
        /// without CP support returns an error result and executes nothing.
        /// </summary>
        protected override ActionResult ActionBody(absBinFile binfile, WriterConfigData configData)
        {
            //1.檢查燒錄器是否存在
            if (!CheckOtpDeviceExist())
                return new ActionResult(MessageTable.OTP_WRITER_NOT_CONNECTED);
            //2.檢查該裝置是否可執行Cp Mode
            var device = DeviceFactory.GetDevice(this.OtpDevice);
            if (!device.SupportCpVersion)
                return new ActionResult(MessageTable.DEVICE_NOT_SUPPORT_OPERATION);
            return CpUserActionBody(binfile, configData);
        }

        private ActionResult CpUserActionBody(absBinFile binfile, WriterConfigData configData)
        {
            //判斷是否為Writing time
            if (BinFileUtility.IsWritingTime(binfile))
                return new ActionResult(MessageTable.NOT_SUPPORT_WRITING_TIMES);
            var device = DeviceFactory.GetDevice(this.OtpDevice);
            if (!device.SupportCpVersion)
                return new ActionResult(MessageTable.DEVICE_NOT_SUPPORT_OPERATION);
            // CP download mode is set before Execute so the command below runs in the mode that
            // SZDeviceCPMode returns.
            device.CpDownloadMode(SZDeviceCPMode());
            //每次Bin檔最大Download次數
            int maxDownloadTimes = configData.WritingTimes.WritingTimes;
            // Replaces any earlier WritingTimesInfo on configData with the CP download id, the
            // configured WritingTimes limit, the bin file's license flag, an empty list and false,
            // and copies the CP log text. configData goes to Execute, so these values travel with
            // the command.
            configData.WritingTimesInfo = new WritingTimesInfo(string.Empty, this.CpWritingTimesInfo.DownloadId, maxDownloadTimes, binfile.IsLicense, new System.Collections.Generic.List<string>(), false)
            {
                CpDownloadLogText = this.CpWritingTimesInfo.DownloadLogText
            };
            // CpDownload is OR-ed onto the usual Download|Program flags. With external memory
            // enabled the set becomes Download|Program|CpDownload|ExternalMemory.
            ActionType actionType = ActionType.Download | ActionType.Program | ActionType.CpDownload;
            if (configData.DeviceAction.ExternalMemoryAction.Enable)
                actionType |= ActionType.ExternalMemory;
            //OTP燒錄
            IDeviceResult result = this.OtpDevice.Execute(actionType, this.TargetOtpResult.DownloadOtpId, binfile, configData, this.TargetOtpResult.DownloadOtpRevision);
            (this.OtpDevice as ILockSelectKey)?.LockSelectKey(true);
            // The select-key lock above and this buzzer call both run whether or not Execute
            // succeeded. The lock is skipped when the writer does not implement ILockSelectKey.
            device.SpecialBuzzerTone(false);
            //是否輸出台灣晶圓廠Cp需要的檔案
            if (EngineerMode || TaiwanCpMode)
            {
                // The path is the bin path with its extension swapped, so app.bin gives
                // app.twncpcfg. These files are written even after a failed download.
                this.OtpConifgFile.WriteTaiwanChipProbingSettingFile(Path.ChangeExtension(binfile.FilePath, ".twncpcfg"));
                OutputOtpFile(binfile, configData, this.OtpDevice);
            }

            // OtpDeviceDownloadOk mirrors result.Success, and the CP writing-times info is handed
            // back unchanged.
            return new ActionResult(result)
            {
                OtpDeviceDownloadOk = result.Success,
                CpWritingTimesInfo = this.CpWritingTimesInfo
            };
        }

        /// <summary>
        /// Old .otp and .twncp files are deleted before the buffer lookup, so when the lookup fails
        /// neither an old nor a new copy stays on disk.
        /// </summary>
        private void OutputOtpFile(absBinFile binfile, IConfigData configData, IOTPDevice device)
        {
            string fileName = Path.ChangeExtension(binfile.FilePath, ".otp");
            string twnTestCpPath = Path.ChangeExtension(binfile.FilePath, ".twncp");
            // A protected target location needs administrator rights; without them,
            // CREATE_FILE_DENIED is thrown before anything is deleted.
            if (SystemInfo.AreAccessRulesProtected(fileName) && !SystemInfo.IsUserAdministrator)
                throw new Exception(string.Format(MessageTable.CREATE_FILE_DENIED, fileName));
            if (File.Exists(fileName))
                File.Delete(fileName);
            if (File.Exists(twnTestCpPath))
                File.Delete(twnTestCpPath);
            //輸出OTP檔
            var otpId = this.TargetOtpResult.DownloadOtpId;
            var chipRevision = this.TargetOtpResult.DownloadOtpRevision;
            // With no OTP id chosen, the chip attached to the writer is queried. If that query
            // fails, the lookup uses NONE and the stored revision.
            if (otpId == OtpId.NONE && (device != null))
            {
                var getChipResult = device.GetChip(out var otp);
                if (getChipResult.Success)
                {
                    otpId = otp.Id;
                    chipRevision = otp.Revision;
                }
            }
            // A revision of NONE selects the overload that takes no revision.
            var result = chipRevision == ChipRevision.NONE ? binfile.GetOtpBuffer(otpId, configData) : binfile.GetOtpBuffer(otpId, chipRevision, configData);
            // On failure the method returns before writing .otp, .twncp or .spi output.
            if (!result.Ok)
                return;
            // The buffer is copied into a new array of exactly its length, which is cast to int.
            int leng = (int)result.Buffer.Length;
            byte[] data = new byte[leng];
            Buffer.BlockCopy(result.Buffer.ToArray(), 0, data, 0, leng);
            File.WriteAllBytes(fileName, data);
            //輸出給台灣客戶CP使用的檔案
            BinFileManager.ExportTaiwanChipProbingFile(binfile, twnTestCpPath, otpId, chipRevision, configData);
            //Spi Flash pack file會同時輸出spi檔
            if (binfile.IsSpiFlashPackFile)
            {
                // The SPI part of the pack is extracted separately. If extraction fails, no .spi
                // file is written and an existing one is left in place.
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
        #endregion
    }
}
