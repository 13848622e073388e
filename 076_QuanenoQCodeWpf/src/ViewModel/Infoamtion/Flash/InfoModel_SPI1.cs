/*
 * Tracks SPI1 flash usage for display, like the SPI0 model but with no XIP or Data split.
 * Initialize sets visibility and a starting capacity from the chip. SetUsed replaces capacity,
 * usage and the per-entry detail rows from a build result, and Clear resets usage. Each method
 * that changes DataDetail raises VisibleDataDetail afterwards.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Core;
using System.Collections.ObjectModel;
using Quaneno.QCode.Wpf.ViewModel.Infoamtion.Chip;
using Quaneno.QCode.Wpf.ViewModel.Infoamtion.ROM;


namespace Quaneno.QCode.Wpf.ViewModel.Infoamtion.Flash
{
    public class InfoModel_SPI1 : MemoryModel
    {
        public ObservableCollection<DetailMemoryModel> DataDetail { get; } = new ObservableCollection<DetailMemoryModel>();

        public bool VisibleDataDetail { get { return DataDetail.Count > 0; } }

        public void Initialize(ChipBody e)
        {
            Visible = e.Supports(HardwareFunction.SPI1);
            // The starting capacity is one eighth of the chip's SPI flash size, cast to int.
            // SetUsed later replaces it with the build result's figure.
            this.MaxSize = (int)(e.MicronMaskRom.SpiFlashRomSize / 8);
        }
        public void Clear()
        {
            this.UsedSize = 0;
            this.DataDetail.Clear();
            this.RaisePropertyChanged(nameof(VisibleDataDetail));
        }

        public void SetUsed(ISpi1FlashBuildingResult flash)
        {
            this.DataDetail.Clear();
            if (flash != null)
            {
                this.MaxSize = flash.MaxSpiSizeInByte;
                this.UsedSize = flash.UsedSpiSizeInByte;
                foreach (var x in flash.UsageDetails)
                {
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
                // A null result keeps MaxSize and only zeroes usage; the detail rows were already
                // emptied above.
                this.UsedSize = 0;
            }
            this.RaisePropertyChanged(nameof(VisibleDataDetail));
        }
    }
}
