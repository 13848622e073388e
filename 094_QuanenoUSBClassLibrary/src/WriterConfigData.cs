using System.Threading;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// The settings of one writer run: the chip settings taken from the bin file, what the run does
    /// (DeviceAction) and the token that cancels it.
    /// </summary>
    public class WriterConfigData : ConfigData, ICancelConfigData
    {
        private readonly CancellationTokenSource cancellation;

        public WriterConfigData()
            : this(default(CancellationToken))
        {
        }

        public WriterConfigData(CancellationToken token)
        {
            this.cancellation = CancellationTokenSource.CreateLinkedTokenSource(token);
        }

        public WriterConfigData(IBinFile binFile)
            : this(binFile, default(CancellationToken))
        {
        }

        public WriterConfigData(IBinFile binFile, CancellationToken token)
            : base(binFile)
        {
            this.BinFile = binFile;
            this.cancellation = CancellationTokenSource.CreateLinkedTokenSource(token);
        }

        /// <summary>
        /// The bin file the settings were taken from; null when made without one.
        /// </summary>
        public IBinFile BinFile { get; }

        public DeviceAction DeviceAction { get; set; } = new DeviceAction(ChipType.OTP, ExternalMemoryType.SPIFlash);

        /// <summary>
        /// The writing times and licences the writer checks the run against.
        /// </summary>
        public IWritingTimes WritingTimesInfo { get; set; } = new WritingTimesInfo();

        /// <summary>
        /// The image may also be written to the other revisions of its chip.
        /// </summary>
        public bool PermitOtpAllRevision { get; set; }

        /// <summary>
        /// The chip is marked as a release (not a beta or special) part.
        /// </summary>
        public bool ReleaseMode { get; set; }

        /// <summary>
        /// Several writers download the same image one after another.
        /// </summary>
        public bool MultiDeviceDownload { get; set; }

        /// <summary>
        /// The IHRC trim tolerance (percent) a verify-only run checks instead of the chip's own.
        /// </summary>
        public double CustomIhrcTrimTolerance { get; set; }

        /// <summary>
        /// The supply voltage the programmer gives the chip.
        /// </summary>
        public VoltageType NX_ProgrammerVoltage { get; set; } = VoltageType.V30;

        /// <summary>
        /// The EEPROM data set by hand is written instead of the bin file's EEPROM pack.
        /// </summary>
        public bool EnableCustomEEPROM { get; set; }

        /// <summary>
        /// The EEPROM data set by hand; empty until set.
        /// </summary>
        public byte[] CustomEEPROMData { get; set; } = new byte[0];

        /// <summary>
        /// Cancelled by Cancel or by the token the settings were made with.
        /// </summary>
        public CancellationToken Token => this.cancellation.Token;

        public void Cancel()
        {
            this.cancellation.Cancel();
        }
    }
}
