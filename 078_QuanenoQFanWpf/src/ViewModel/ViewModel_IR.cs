/*
 * Holds the infrared receiver settings of the current data item: the enabled flag, the bit width,
 * the CRC option and the receive pin. Each change is written back to the item. The CRC choices
 * depend on the bit width: BIT12 offers up to BIT8, and any other width up to BIT4. On load the
 * pin list is rebuilt from the chip's pin manager before the stored values are applied. On a chip
 * change, Enabled follows whether the chip supports IR and the pins are rebuilt, but the bit width
 * and CRC are left as they are.
 */
namespace Quaneno.QFan.Wpf.ViewModel {
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using GalaSoft.MvvmLight;

    using Quaneno.QFan.Wpf.Core;
    using Quaneno.QFan.Wpf.Model;
    using Quaneno.QFan.Wpf.NYEnum;

    public class ViewModel_IR : ViewModelBase {
        private bool _RX_Enabled;

        public ObservableCollection<RXBitType> BitList {
            get;
        } = new ObservableCollection<RXBitType> {
            RXBitType.BIT4,
            RXBitType.BIT8,
            RXBitType.BIT12
        };

        private IList<CRCType> _CRC_List;

        private IList<CRCType> CRC_List_4BIT {
            get;
        } = new List<CRCType> {
            CRCType.None,
            CRCType.BIT2,
            CRCType.BIT4
        };

        private IList<CRCType> CRC_List_12BIT {
            get;
        } = new List<CRCType> {
            CRCType.None,
            CRCType.BIT2,
            CRCType.BIT4,
            CRCType.BIT8
        };

        private RXBitType _Bit = RXBitType.None;

        /// <summary>
        /// A placeholder pin on port None, used until Initailize picks a real one.
        /// </summary>
        private ChipPin _RX_Pin = new ChipPin(Quaneno.Core.MicronPort.None, 1);

        public ViewModel_IR(DataService service) {
            service.OnChipChange += (DataItem item) =>
            {
                Enabled = item.Chip.SupportIR;
                Initailize();
            };

            service.OnLoad += (DataItem item) =>
            {
                Load(item);
            };
        }

        /// <summary>
        /// Current must be set first, because Initailize reads it and the setters write to it. Bit
        /// is applied before CRC because Bit's setter swaps in the matching CRC list, and the CRC
        /// setter only accepts values in that list. For example, a stored BIT8 CRC is kept only
        /// once the BIT12 list is in place.
        /// </summary>
        private void Load(DataItem item) {
            Current = item;
            Enabled = item.Chip.SupportIR;
            Initailize();
            RX_Enabled = item.RX_Enabled;
            Bit = item.RX_Bit;
            CRC = item.CRC;
        }

        private DataItem Current {
            get;
            set;
        }

        /// <summary>
        /// Keeps the item's stored pin if the chip still offers it, otherwise takes the first pin,
        /// or null if there are none. Because the RX_Pin setter writes back to Current, a fallback
        /// pin is also saved into the item.
        /// </summary>
        private void Initailize() {
            ChipPin selected = Current.RX_Pin;

            Pins = new ObservableCollection<ChipPin>(Current.PinManager.Pins);

            if (Pins.Contains(selected)) {
                this.RX_Pin = selected;
            }
            else {
                this.RX_Pin = Pins.FirstOrDefault();
            }
        }

        private bool _Enabled = true;

        public bool Enabled {
            get {
                return this._Enabled;
            }

            set {
                if (this._Enabled != value) {
                    this._Enabled = value;
                    this.RaisePropertyChanged("Enabled");
                }
            }
        }

        public bool RX_Enabled {
            get {
                return this._RX_Enabled;
            }

            set {
                if (this._RX_Enabled != value) {
                    this._RX_Enabled = value;
                    this.RaisePropertyChanged("RX_Enabled");
                    if (this.Current != null) {
                        this.Current.RX_Enabled = value;
                    }
                }
            }
        }

        public RXBitType Bit {
            get {
                return this._Bit;
            }

            set {
                if (this._Bit != value) {
                    this._Bit = value;
                    this.RaisePropertyChanged("Bit");
                    if (this.Current != null) {
                        this.Current.RX_Bit = value;
                    }

                    CRCType selected = this.CRC;
                    // The previous CRC survives only if the new list holds it. Switching from
                    // BIT12 to BIT4 with CRC BIT8 resets the CRC to None.
                    this.CRC_List = value == RXBitType.BIT12 ? this.CRC_List_12BIT : this.CRC_List_4BIT;
                    this.CRC = this.CRC_List.Contains(selected) ? selected : CRCType.None;
                }
            }
        }

        public IList<CRCType> CRC_List {
            get {
                return this._CRC_List;
            }

            set {
                if (this._CRC_List != value) {
                    this._CRC_List = value;
                    this.RaisePropertyChanged("CRC_List");
                }
            }
        }

        private CRCType _CRC;

        public CRCType CRC {
            get {
                return this._CRC;
            }

            set {
                // A value outside the current CRC_List is ignored, leaving the old CRC in place.
                if (this._CRC != value && this.CRC_List.Contains(value)) {
                    this._CRC = value;
                    this.RaisePropertyChanged("CRC");
                    if (this.Current != null) {
                        this.Current.CRC = value;
                    }
                }
            }
        }

        public ChipPin RX_Pin {
            get {
                return this._RX_Pin;
            }

            set {
                if (this._RX_Pin != value) {
                    this._RX_Pin = value;
                    this.RaisePropertyChanged("RX_Pin");
                    this.Current.RX_Pin = value;
                }
            }
        }

        private ObservableCollection<ChipPin> _Pins = new ObservableCollection<ChipPin>();

        public ObservableCollection<ChipPin> Pins {
            get {
                return this._Pins;
            }
            set {
                if (this._Pins != value) {
                    this._Pins = value;
                    this.RaisePropertyChanged("Pins");
                }
            }
        }
    }
}
