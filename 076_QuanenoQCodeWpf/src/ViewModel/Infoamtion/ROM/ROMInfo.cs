/*
 * Defines the ROM usage view models. DetailMemoryModel is one labelled usage row, and ROMInfo
 * holds total ROM usage with Program and Data sub-models plus a list of detail rows.
 * ROMInfo.Initialize chooses words or bytes from the chip's ROM bus width and sets the capacities.
 * SetUsed then fills usage in that unit from a build result. Setting IsWords on ROMInfo pushes the
 * same value into Program and Data, so all three report in one unit.
 */
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Service.Chip;
using System.Collections.ObjectModel;
using Quaneno.QCode.Wpf.ViewModel.Infoamtion.Chip;
using GalaSoft.MvvmLight;
using Quaneno.QCode.Compiler;

namespace Quaneno.QCode.Wpf.ViewModel.Infoamtion.ROM
{
    public class DetailMemoryModel: ViewModelBase
    {
        public string Label { get; set; }
        public int UsedSize
        {
            get { return _UsedSize; }
            set
            {
                if(_UsedSize != value)
                {
                    _UsedSize = value;
                    RaisePropertyChanged(nameof(Text));
                }
            }
        }
        /// <summary>
        /// Starts at -1, so the first assignment of any other value, including 0, counts as a
        /// change and raises Text.
        /// </summary>
        private int _UsedSize = -1;
        public string Unit { get; set; }

        /// <summary>
        /// Formats with group separators from the current culture, so 12345 gives "12,345" in an
        /// English culture, then a space and Unit.
        /// </summary>
        public string Text { get { return string.Format("{0:N0} {1}", UsedSize, Unit); } }
    }
    public class ROMInfo : MemoryModel
    {
        public MemoryModel Program { get; } = new MemoryModel();
        public MemoryModel Data { get; } = new MemoryModel();
        public ObservableCollection<DetailMemoryModel> DataDetail { get; } = new ObservableCollection<DetailMemoryModel>();

        public bool VisibleDataDetail { get { return DataDetail.Count > 0; } }

        
        public override bool IsWords
        {
            get => base.IsWords;
            set
            {
                // Compares with the current value, so the children are updated only on a real
                // change.
                if(this.IsWords != value)
                {
                    base.IsWords = value;
                    Program.IsWords = value;
                    Data.IsWords = value;
                }
            }
        }
        public void Initialize(ChipBody e)
        {
            // Buses wider than 8 bits count in words: a 16-bit bus sets IsWords true and an 8-bit
            // bus sets it false.
            this.IsWords = e.MicronMaskRom.RomBusWidth > 8;
            this.MaxSize = e.ROMSize;
            // Program and Data are shown only when the chip lacks SPI0 or the SPIProgramCodes1
            // function, the opposite of the test that shows the SPI0 flash model.
            var noFlash = !e.Supports(HardwareFunction.SPI0)
                || !e.Supports(QCodeFunction.SPIProgramCodes1);
            Program.Visible = noFlash;
            Program.MaxSize = e.ProgramSize;
            Data.Visible = noFlash;
            Data.MaxSize = e.ROMSize;
        }
        public void Clear()
        {
            this.UsedSize = 0;
            Program.UsedSize = 0;
            // Data's visibility is reset to follow Program's.
            Data.Visible = Program.Visible;
            Data.UsedSize = 0;
            this.DataDetail.Clear();
            this.RaisePropertyChanged(nameof(VisibleDataDetail));
        }
        public void SetUsed(IRomUsageResult e)
        {
            this.DataDetail.Clear();
            if (e != null)
            {
                // Each size takes the word or byte figure according to IsWords, so Initialize
                // should run first to set the unit.
                this.UsedSize = IsWords ? e.TotalRomSizeInWord : e.TotalRomSizeInByte;
                Program.UsedSize = IsWords ? e.ProgramRomSizeInWord : e.ProgramRomSizeInByte;
                Data.UsedSize = IsWords ? e.DataRomSizeInWord : e.DataRomSizeInByte;
                foreach (var x in e.UsageDetails)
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
                this.UsedSize = 0;
                Program.UsedSize = 0;
                Data.UsedSize = 0;
            }
            this.RaisePropertyChanged(nameof(VisibleDataDetail));
        }
    }
    
}
