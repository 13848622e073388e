/*
 * Tracks SPI0 flash usage for display: the whole flash sits in the inherited size fields, the XIP
 * share in XIP and the rest in Data, and DataDetail holds one row per usage entry.
 * Initialize(ChipBody) sets visibility and a starting capacity from the chip. SetUsed then
 * replaces capacities and usage with the build result's figures, and Clear zeroes usage and
 * empties the rows. Both SetUsed and Clear raise VisibleDataDetail at the end, because changing
 * DataDetail does not itself notify that computed property.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Service.Chip;
using System.Collections.ObjectModel;
using Quaneno.QCode.Wpf.ViewModel.Infoamtion.Chip;
using Quaneno.QCode.Wpf.ViewModel.Infoamtion.ROM;


namespace Quaneno.QCode.Wpf.ViewModel.Infoamtion.Flash
{
    public class InfoModel_SPI0 : MemoryModel
    {
        public MemoryModel XIP { get; } = new MemoryModel();
        public ObservableCollection<DetailMemoryModel> DataDetail { get; } = new ObservableCollection<DetailMemoryModel>();
        public MemoryModel Data { get; } = new MemoryModel();

        public bool VisibleDataDetail { get { return DataDetail.Count > 0; } }
        protected override void Initialize()
        {
            // Percentage is used over max times 100, so 512 of 2048 gives 25. A MaxSize of zero or
            // less gives 0 instead of dividing. Usage above the maximum turns the text red and the
            // bar orange.
            this.Percentage = (this.MaxSize <= 0) ? 0 : ((double)this.UsedSize / (double)this.MaxSize) * 100;
            this.Foreground = (this.UsedSize > this.MaxSize) ? System.Windows.Media.Brushes.Red : System.Windows.Media.Brushes.Black;
            this.ProgressForeground = (this.UsedSize > this.MaxSize) ? System.Windows.Media.Brushes.Orange : System.Windows.Media.Brushes.LimeGreen;
        }

        public int MAX_XIP { get { return 2097152; } }

        public void Initialize(ChipBody e)
        {
            // The flash is shown only when the chip has both SPI0 hardware and the
            // SPIProgramCodes1 function. ROMInfo hides its Program and Data parts on exactly this
            // condition.
            var hasQSPI = e.Supports(HardwareFunction.SPI0)
                && e.Supports(QCodeFunction.SPIProgramCodes1);
            Visible = hasQSPI;
            this.MaxSize = (int)(e.MicronMaskRom.SpiFlashRomSize / 8);
            // XIP capacity is the flash capacity capped at MAX_XIP, minus 1024. A MaxSize of
            // 4,194,304 gives 2,096,128, and 1,048,576 gives 1,047,552. A chip flash size of zero
            // or less gives 0.
            this.XIP.MaxSize = e.MicronMaskRom.SpiFlashRomSize <= 0
                ? 0
                : this.MaxSize > this.MAX_XIP
                    ? this.MAX_XIP - 1024
                    : this.MaxSize - 1024;

        }
        public void Clear()
        {
            this.UsedSize = 0;
            this.XIP.UsedSize = 0;
            this.Data.UsedSize = 0;
            this.DataDetail.Clear();
            this.RaisePropertyChanged(nameof(VisibleDataDetail));
        }

        public void SetUsed(ISpiFlashBuildingResult flash)
        {
            this.DataDetail.Clear();
            if (flash != null)
            {
                this.MaxSize = flash.MaxSpiSizeInByte;
                this.UsedSize = flash.UsedSpiSizeInByte;
                this.XIP.MaxSize = flash.MaxXipSizeInByte;
                this.XIP.UsedSize = flash.UsedXipSizeInByte;
                // Data gets what the XIP used portion leaves. With max 1,000,000, used 300,000 and
                // 200,000 of that in XIP, Data gets max 800,000 and used 100,000.
                this.Data.MaxSize = this.MaxSize - this.XIP.UsedSize;
                this.Data.UsedSize = this.UsedSize - this.XIP.UsedSize;
                foreach (var x in flash.UsageDetails)
                {
                    // Each detail row copies this model's Unit and its word-or-byte choice as they
                    // stand at the time of the call.
                    DataDetail.Add(new DetailMemoryModel()
                    {
                        Label = x.DisplayName,
                        Unit = Unit,
                        UsedSize = (IsWords) ? (int)x.RomSizeInWord : (int)x.RomSizeInByte
                    });
                }
            }
            else
            {
                // With no result, capacities stay as they were and only usage is reset.
                this.UsedSize = 0;
                this.XIP.UsedSize = 0;
                this.Data.UsedSize = 0;
            }
            this.RaisePropertyChanged(nameof(VisibleDataDetail));
        }
    }
}
