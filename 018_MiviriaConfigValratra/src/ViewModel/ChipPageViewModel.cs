/*
 * Builds one display row for each microcontroller mask ROM known to MaskRomManager. Each row holds
 * memory sizes, reserved range, pin count and feature marks as text, and rows are shaded by
 * series. The constructor fills the rows first, and then Load selects the row whose Ic matches the
 * given model, so selection works only on the list Init has built. Setting SelectedItem raises a
 * property change and then SelectedItemChanged, and Close drops every SelectedItemChanged
 * subscriber.
 */
using System;
using System.Windows.Media;
using Quaneno.Core;
using System.Collections.Generic;
using Miviria.Config.Core;

namespace Miviria.Config.Valratra.ViewModel
{
    public class ChipPageViewModel : PageViewModelBase
    {
        #region Events

        /// <summary>
        /// Raised after SelectedItem takes a new value, following the PropertyChanged notification
        /// for it.
        /// </summary>
        public event EventHandler SelectedItemChanged;

        #endregion// Events

        #region Fields
        private readonly IList<ChipViewModel> _vmColl = new List<ChipViewModel>();
        #endregion// Fields

        #region Constructors
        public ChipPageViewModel(IMaskRom model)
        {
            // Must run before Load, because Load searches the rows that Init adds.
            Init();

            Load(model);
        }

        #endregion// Constructors

        #region Methods
        public override void Load(IMaskRom model)
        {
            IMicronMaskRom tempModel = model as IMicronMaskRom;
            string ic = tempModel.Id.ToString();

            // Ids are compared as strings. If no row matches, the previous selection stays; if
            // several match, the last one wins.
            foreach (var vm in _vmColl)
            {
                if (vm.Ic.ToString() == ic)
                    this.SelectedItem = vm; 
            }

           
        }

        public override void Close()
        {
            // Setting the event to null detaches every handler, so this page no longer calls back
            // into its listeners.
            SelectedItemChanged = null;
        }

        public override void Save()
        {
        }
        public void OnSelectedItemChanged()
        {
            EventHandler handler = this.SelectedItemChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #endregion// Methods
        #region Properties

        public ChipViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // Assigning the row that is already selected raises no notifications.
                if (_selectedItem == value)
                    return;

                _selectedItem = value;

                OnPropertyChanged("SelectedItem");
                OnSelectedItemChanged();
            }
        }
        private ChipViewModel _selectedItem;

        public System.Collections.IEnumerable Items
        {
            get { return _vmColl; }
        }
        #endregion// Properties

        private void Init()
        {
            var mcColl = MaskRomManager.GetBodies(ChipFamily.MicroController);
            ChipSeries series = ChipSeries.None;
            // The shade flips each time the series changes between consecutive ROMs, so all rows
            // of one series share a shade only when the manager returns them grouped.
            var bgBrush = Brushes.LightCyan;

            foreach (var rom in mcColl)
            {
                var micRom = rom as IMicronMaskRom;
                if (micRom != null)
                {
                    // Shifting right by 10 divides by 1024 and drops any remainder: 4096 words
                    // gives 4, shown as "4K x 14" for a 14-bit bus, and 1500 words gives 1.
                    var programRom = micRom.RomSizeInWord >> 10;
                    var dataRom = programRom;

                    // With external support, one pin is counted apart, so 9 pins show as "8+1".
                    // Feature columns hold 'O' when the chip supports the feature and a space
                    // otherwise. The reserved range prints as four-digit hex, such as
                    // 0x0F00---0x0FFF.
                    var vm = new ChipViewModel
                    {
                        Ic = micRom.Id,
                        ProgramRom = string.Format("{0}K x {1}", programRom, micRom.RomBusWidth),
                        DataRom = string.Format("{0}K x {1}", dataRom, micRom.RomBusWidth),
                        ReservedRom = string.Format("0x{0:X4}---0x{1:X4}", micRom.ReservedRomStartAddress, micRom.ReservedRomEndAddress),
                        IoPinCount = micRom.Supports(HardwareFunction.External) ? (micRom.Pins.Count - 1) + "+1" : micRom.Pins.Count.ToString(),
                        LargePwm = micRom.Supports(HardwareFunction.LargePwm) ? 'O' : ' ',
                        Dac = micRom.Supports(HardwareFunction.Dac) ? 'O' : ' ',                     
                        PushPull=micRom.Supports(HardwareFunction.PushPull) ? 'O' : ' '  
                    };

                    // Because series starts as None, a first ROM of series None keeps LightCyan,
                    // while a first ROM of any other series flips the shade to
                    // LightGoldenrodYellow.
                    if (micRom.Series != series)
                    {
                        if (bgBrush == Brushes.LightCyan)
                        {
                            bgBrush = Brushes.LightGoldenrodYellow;
                        }
                        else
                        {
                            bgBrush = Brushes.LightCyan;
                        }
                        series = micRom.Series;
                        vm.BgColor = bgBrush;
                    }
                    else
                    {
                        vm.BgColor = bgBrush;
                    }

                  


                    _vmColl.Add(vm);
                }
            }
        }

        public override string DisplayName
        {
            get 
            {
                return "1. Chip";
            }
        }

        internal override bool IsValid()
        {
            return true;
        }
    }

    public class ChipViewModel
    {
        public MaskRomId Ic { get; set; }
        public string ProgramRom { get; set; }
        public string DataRom { get; set; }
        public string ReservedRom { get; set; }
        public string IoPinCount { get; set; }
        public char LargePwm { get; set; }
        public char Dac { get; set; }
        public char PushPull { get; set; }
        public Brush BgColor { get; set; }
    }
}
