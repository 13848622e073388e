/*
 * Lists every NY4 mask ROM body as a row of chip facts and tracks which row is selected. Init
 * builds the rows once at construction, and Load then selects the row whose chip id matches the
 * given ROM. Changing SelectedItem raises PropertyChanged and then SelectedItemChanged, which the
 * wizard uses to swap ROMs and reload its other pages. ChipViewModel is the plain row data, with
 * its text already formatted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Media;
using Quaneno.Core;

namespace Miviria.Config.Ny4.ViewModel
{
    public class ChipPageViewModel : PageViewModelBase
    {
        public event EventHandler SelectedItemChanged;

        /// <summary>
        /// Filled once by Init; later Loads only change the selection.
        /// </summary>
        private readonly IList<ChipViewModel> _vmColl = new List<ChipViewModel>();

        /// <summary>
        /// Init must run before Load, which searches the rows. No handler is attached yet during
        /// construction, so the first selection raises SelectedItemChanged to nobody.
        /// </summary>
        public ChipPageViewModel(IMaskRom model)
        {
            Init();
            Load(model);
        }

        public override void Load(IMaskRom model)
        {
            var rom = model as IMicronMaskRom;
            string selectedIc = rom.Id.ToString();
            foreach (var vm in _vmColl)
            {
                // Rows are matched by the string form of their id. With several matches the last
                // one wins, and with none the selection stays as it was.
                if (vm.Ic.ToString() == selectedIc)
                {
                    SelectedItem = vm;
                }
            }
        }

        public override void Save()
        {
        }

        public override void Close()
        {
            // Drops every subscriber, so later selection changes notify no one.
            SelectedItemChanged = null;
        }

        public void OnSelectedItemChanged()
        {
            var handler = SelectedItemChanged;
            if (handler != null)
            {
                SelectedItemChanged(this, EventArgs.Empty);
            }
        }

        private ChipViewModel _selectedItem;
        public ChipViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // Reselecting the same row raises no events.
                if (_selectedItem == value) return;
                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
                OnSelectedItemChanged();
            }
        }

        public IEnumerable Items
        {
            get { return _vmColl; }
        }

        private void Init()
        {
            // Bodies that are not IMicronMaskRom are skipped.
            var rawData = MaskRomManager.GetBodies(ChipFamily.NY4);
            ChipSeries lastSeries = ChipSeries.Unknown;
            Brush bgColor = Brushes.LightCyan;
            foreach (var irom in rawData)
            {
                var rom = irom as IMicronMaskRom;
                if (rom != null)
                {
                    // Shifting right by 10 gives the size in 1024-word units. For example, 131072
                    // words gives 128, which shows as 64K for program memory but 128K for data.
                    int temp1 = rom.RomSizeInWord >> 10;
                    int programMemSize = temp1 <= 64 ? temp1 : 64;  // program mem max is 64K
                    // IoPinCount counts the reset pin apart when the chip supports Reset, so 9
                    // pins shows as "8+1". LargePwm and OpenDrain show 'O' when supported and a
                    // blank otherwise. ReservedRom shows both addresses as four hex digits, such
                    // as 0x0000---0x00FF.
                    var vm = new ChipViewModel
                    {
                        Ic = rom.Id,
                        ProgramRom = string.Format("{0}K x {1}", programMemSize, rom.RomBusWidth),
                        DataRom = string.Format("{0}K x {1}", temp1, rom.RomBusWidth),
                        ReservedRom = string.Format("0x{0:X4}---0x{1:X4}", rom.ReservedRomStartAddress, rom.ReservedRomEndAddress),
                        IoPinCount = rom.Supports(HardwareFunction.Reset) ? (rom.Pins.Count - 1).ToString() + "+1" : rom.Pins.Count.ToString(),
                        LargePwm = rom.Supports(HardwareFunction.LargePwm) ? 'O' : ' ',
                        OpenDrain = rom.Supports(HardwareFunction.OpenDrain) ? 'O' : ' ',
                    };
                    // The background flips between LightCyan and White each time the series
                    // differs from the row before, so rows of one series share a colour. The first
                    // row starts from Unknown and LightCyan, so a known series gets White; series
                    // A, A, B yields White, White, LightCyan.
                    if (rom.Series != lastSeries)
                    {
                        if (bgColor == Brushes.LightCyan)
                        {
                            bgColor = Brushes.White;
                        }
                        else
                        {
                            bgColor = Brushes.LightCyan;
                        }
                        lastSeries = rom.Series;
                        vm.BgColor = bgColor;
                    }
                    else
                    {
                        // Same series as the previous row, so it keeps that row's colour.
                        vm.BgColor = bgColor;
                    }
                    _vmColl.Add(vm);
                }
            }
        }

        /// <summary>
        /// No check is made, so this page always reports itself valid.
        /// </summary>
        internal override bool IsValid()
        {
            return true;
        }

        public override string DisplayName
        {
            get { return "1. Chip"; }
        }
    }

    /// <summary>
    /// One grid row, filled in by Init; the text fields hold ready-to-show strings.
    /// </summary>
    public class ChipViewModel
    {
        public MaskRomId Ic { get; set; }
        public string ProgramRom { get; set; }
        public string DataRom { get; set; }
        public string ReservedRom { get; set; }
        public string IoPinCount { get; set; }
        public char LargePwm { get; set; }
        public char OpenDrain { get; set; }
        public Brush BgColor { get; set; }
    }
}
