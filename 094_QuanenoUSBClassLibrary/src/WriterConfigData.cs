using System.Threading;
using Quaneno.Bin.Core;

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
        /// Cancelled by Cancel or by the token the settings were made with.
        /// </summary>
        public CancellationToken Token => this.cancellation.Token;

        public void Cancel()
        {
            this.cancellation.Cancel();
        }
    }
}
