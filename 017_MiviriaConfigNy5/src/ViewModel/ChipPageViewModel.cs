/*
 * Builds the chip-selection table for the Core8 family and marks the row that matches the loaded
 * mask ROM. The constructor runs Init before Load, so every row exists before Load searches them.
 * Init reads each IMicronMaskRom from MaskRomManager, formats its sizes, pins and features as
 * text, and alternates row colours each time the series changes. Setting SelectedItem raises a
 * property change and then SelectedItemChanged. Close detaches every SelectedItemChanged
 * subscriber.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Media;

using Quaneno.Core;

namespace Miviria.Config.Ny5.ViewModel
{
    public class ChipPageViewModel : PageViewModelBase
    {
        private ChipViewModel _selectedItem;
        private readonly IList<ChipViewModel> _vmColl = new List<ChipViewModel>();

        /// <summary>
        /// The order matters: Init fills _vmColl, and Load only picks a row from it.
        /// </summary>
        public ChipPageViewModel(IMaskRom model)
        {
            Init();
            Load(model);
        }

        public override void Load(IMaskRom model)
        {
            // The model must be an IMicronMaskRom, since m is used without a null check.
            var m = model as IMicronMaskRom;
            var id = m.Id.ToString();
            // The loop has no break, so the last matching row wins. If nothing matches, the
            // current selection is left unchanged. Rows are matched by the string form of their
            // ids.
            foreach (var vm in _vmColl)
            {
                if (vm.Ic.ToString() == id)
                {
                    SelectedItem = vm;
                }
            }
        }

        public override void Save() { }
        /// <summary>
        /// Setting the event to null drops every subscriber, so later selection changes notify
        /// nobody.
        /// </summary>
        public override void Close() { SelectedItemChanged = null; }

        public event EventHandler SelectedItemChanged;

        public void OnSelectedItemChanged()
        {
            var handler = SelectedItemChanged;
            if (handler != null) SelectedItemChanged(this, EventArgs.Empty);
        }

        public ChipViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // Assigning the row that is already selected raises neither the property change
                // nor the event.
                if (_selectedItem == value) return;
                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
                OnSelectedItemChanged();
            }
        }

        public IEnumerable Items
        {
            get
            {
                return _vmColl;
            }
        }

        /// <summary>
        /// Adds one row per IMicronMaskRom in the order the manager returns them; other ROM kinds
        /// are skipped.
        /// </summary>
        private void Init()
        {
            var roms = MaskRomManager.GetBodies(ChipFamily.Core8, new ChipSeries[] { });
            // The seed values mean a first ROM of series NY51B08 stays LightCyan, and a first ROM
            // of any other series flips the colour to White.
            var series = ChipSeries.NY51B08;
            var bgColor = Brushes.LightCyan;
            foreach (var rom in roms)
            {
                var micro = rom as IMicronMaskRom;
                if (micro == null) continue;
                // The shift by 10 divides the word count by 1024. For example, 98304 words gives
                // 96, so ProgramRom reads "64K x w" because of the cap at 64, and DataRom reads
                // "96K x w".
                int rom_size = micro.RomSizeInWord >> 10;
                int progArea = rom_size <= 64 ? rom_size : 64;
                var c = new ChipViewModel()
                {
                    Ic = micro.Id,
                    ProgramRom = String.Format("{0}K x {1}", progArea, micro.RomBusWidth),
                    DataRom = String.Format("{0}K x {1}", rom_size, micro.RomBusWidth),
                    ReservedRom = String.Format("0x{0:X4}---0x{1:X4}",
                                                    micro.ReservedRomStartAddress,
                                                    micro.ReservedRomEndAddress),
                    IoPinCount = micro.Supports(HardwareFunction.Reset)
                                     ? String.Concat((micro.Pins.Count - 1).ToString(), "+1")
                                     : micro.Pins.Count.ToString(),
                    LargePwm = micro.Supports(HardwareFunction.LargePwm) ? 'O' : ' ',
                    OpenDrain = micro.Supports(HardwareFunction.OpenDrain) ? 'O' : ' '
                };
                // The colour toggles only on a series change, so consecutive ROMs of one series
                // share a colour. With series order A, A, B, C the colours run White, White,
                // LightCyan, White.
                if (micro.Series != series)
                {
                    if (bgColor == Brushes.LightCyan)
                    {
                        bgColor = Brushes.White;
                    }
                    else
                    {
                        bgColor = Brushes.LightCyan;
                    }
                    series = micro.Series;
                    c.BgColor = bgColor;
                }
                else
                {
                    c.BgColor = bgColor;
                }
                _vmColl.Add(c);
            }
        }
        #region Implementation of IConfigurationView

        public override string DisplayName
        {
            get { return "1. Chip"; }
        }

        internal override bool IsValid()
        {
            return true;
        }

        #endregion
    }

    /// <summary>
    /// A display-only row. LargePwm and OpenDrain hold 'O' when the feature is supported and a
    /// space otherwise; IoPinCount reads like "11+1" for a 12-pin chip with Reset.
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
