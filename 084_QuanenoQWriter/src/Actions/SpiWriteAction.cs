/*
 * Runs a combined SPI operation in one device call. It applies the same presence and NYLink checks
 * as the download actions, then clears writing-times settings and CP mode. It builds step flags
 * from ExecuteDownloading and the external-memory options, and executes with a progress handler
 * attached. The handler logs a header when progress enters a new stage, and OK at 100.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Utils;
using Quaneno.QWriter.Core;
using Quaneno.QWriter.Core.Factory;
using Quaneno.USBClassLibrary;
using Quaneno.Util;

namespace Quaneno.QWriter.Actions
{
    /// <summary>
    /// 烧录流程
    /// 标准:
    /// 擦除 (可选)
    /// Blank检查(可选)
    /// 编程(可选)
    /// 验证
    /// </summary>
    public class SpiWriteAction : OtpDeviceActionBase
    {
        /// <summary>
        /// Holds the last progress status seen by either handler. A header is logged only when a
        /// report's status differs from it, so repeated reports of one stage log one header.
        /// </summary>
        private DownloadStatus _currentStatus;
        public SpiWriteAction(IDevice device) : base(device)
        {
        }

        /// <summary>
        /// When set, SpiVerifyDownload joins the run, and only then can OtpDeviceDownloadOk become
        /// true.
        /// </summary>
        public bool ExecuteDownloading { get; set; }

        protected override ActionResult ActionBody(Core.absBinFile binfile, WriterConfigData configData)
        {
            if (!CheckOtpDeviceExist())
            {
                return new ActionResult(Core.MessageTable.OTP_WRITER_NOT_CONNECTED);
            }

            if (binfile.Chip.ChipFamily == Quaneno.Core.ChipFamily.NYLink && BinFileUtility.IsWritingTime(binfile))
            {
                return new ActionResult(Core.MessageTable.NOT_SUPPORT_WRITING_TIMES);
            }

            configData.WritingTimes.WritingTimes = 0;  //但烧录次数为0
            configData.WritingTimesInfo = new WritingTimesInfo(string.Empty, string.Empty, 0, false, new System.Collections.Generic.List<string>(), false);

            var targetSpi = binfile.RecommendedSpiFlash;
            DeviceFactory.GetDevice(this.OtpDevice).CpDownloadMode(false);   //设置烧录模式
            // The handler is attached only around Execute and removed right after, so this action
            // logs progress only from its own run.
            ProgressValueEventHandle eventHandle = new ProgressValueEventHandle(this.StartOperationOtpProgressValueChanged);
            if (this.OtpDevice != null)
            {
                this.OtpDevice.ProgressValueChanged += eventHandle;
                var externalAction = configData.DeviceAction.ExternalMemoryAction;
                // The chosen steps are ORed into one value, so the device gets a single call. With
                // nothing chosen the value stays Ignore and is still sent. For example, Erase plus
                // Verify with downloading off gives SpiErase | SpiVerify.
                var actionType = ActionType.Ignore;
                if (ExecuteDownloading)
                {
                    actionType |= ActionType.SpiVerifyDownload;
                }
                if (externalAction.Erase)
                {
                    actionType |= ActionType.SpiErase;
                }
                if (externalAction.BlankCheck)
                {
                    actionType |= ActionType.SpiBlankCheck;
                }
                if (externalAction.Program)
                {
                    actionType |= ActionType.SpiProgram;
                }
                if (externalAction.Verify)
                {
                    actionType |= ActionType.SpiVerify;
                }
                var deviceResult = this.OtpDevice.Execute(actionType, targetSpi, binfile, configData);
                this.OtpDevice.ProgressValueChanged -= eventHandle;
                // ShowWriteAction is always set on this path. A passing run without
                // ExecuteDownloading still reports OtpDeviceDownloadOk as false.
                return new ActionResult(deviceResult) { OtpDeviceDownloadOk = ExecuteDownloading && deviceResult.Success, ShowWriteAction = true };
            }
            return new ActionResult(Core.MessageTable.OTP_WRITER_NOT_CONNECTED);

        }
        /// <summary>
        /// 处理下载Spi的现在状态
        /// </summary>
        /// <param name="args"></param>
        protected void StartOperationOtpProgressValueChanged(ProgressEventArgs args)
        {
            //判断是否为开始烧录
            if (args.Status == DownloadStatus.BinFileDownload && _currentStatus != DownloadStatus.BinFileDownload)
            {
                this.LogMessage(string.Format(MessageTable.WriteDownloadBin, this.DeviceName));
            }

            if (args.Status == DownloadStatus.ExecuteOperation && _currentStatus != DownloadStatus.ExecuteOperation)
            {
                this.LogMessage(LanguageMessage.GetMessageString("T0081"));
            }


            // The status is stored before the 100 check, so the next report compares against this
            // one. For example, BinFileDownload 40, then 100, then ExecuteOperation 0 logs a
            // header, OK, then a header.
            _currentStatus = args.Status;
            if (args.StatusValue == 100)
            {
                if (args.Status == DownloadStatus.BinFileDownload || args.Status == DownloadStatus.ExecuteOperation)
                {
                    this.LogMessage(MessageTable.OK, true);
                }
            }
        }
        /// <summary>
        /// This variant logs a header on entering bin download or any SPI erase, blank-check,
        /// program or verify stage. Statuses outside the switch only update _currentStatus.
        /// </summary>
        protected void OtpProgressValueChanged(ProgressEventArgs args)
        {
            switch (args.Status)
            {
                case DownloadStatus.BinFileDownload:
                    if (_currentStatus != DownloadStatus.BinFileDownload)
                    {
                        this.LogMessage(string.Format(MessageTable.WriteDownloadBin, this.DeviceName));
                    }

                    break;
                case DownloadStatus.SpiErase:
                    if (_currentStatus != DownloadStatus.SpiErase)
                    {
                        this.LogMessage(string.Format(MessageTable.ExternalErasing, ExternalMemoryType.Spi.GetDescription()));
                    }

                    break;
                case DownloadStatus.SpiBlankCheck:
                    if (_currentStatus != DownloadStatus.SpiBlankCheck)
                    {
                        this.LogMessage(string.Format(MessageTable.ExternalBlankCheck, ExternalMemoryType.Spi.GetDescription()));
                    }
                    break;
                case DownloadStatus.SpiProgram:
                    if (_currentStatus != DownloadStatus.SpiProgram)
                    {
                        this.LogMessage(string.Format(MessageTable.ExternalProgramming, ExternalMemoryType.Spi.GetDescription()));
                    }
                    break;
                case DownloadStatus.SpiVerify:
                    if (_currentStatus != DownloadStatus.SpiVerify)
                    {
                        this.LogMessage(string.Format(MessageTable.ExternalVerifying, ExternalMemoryType.Spi.GetDescription()));
                    }
                    break;

            }
            _currentStatus = args.Status;

            // Here OK follows 100 for any status except Finish, even statuses that got no header.
            if (args.StatusValue == 100 && args.Status != DownloadStatus.Finish)
            {
                this.LogMessage(MessageTable.OK, true);
            }
        }
    }
}
