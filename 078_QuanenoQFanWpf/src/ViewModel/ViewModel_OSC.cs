/*
 * Shows the current chip's oscillator frequency choices and the low-voltage-reset voltage, and
 * writes each selection back to the data item. A family change swaps in the chip's frequency list
 * and re-raises Unit and Value. Reading Value replaces a stored frequency missing from the list
 * with the list's first entry and saves that to the item. The voltage options are visible only for
 * NX11 chips. Which voltage list is offered depends on NX12M, taken from the chip's MIC flag.
 */
namespace Quaneno.QFan.Wpf.ViewModel {
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using GalaSoft.MvvmLight;

    using Quaneno.Core;
    using Quaneno.QFan.Wpf.Model;

    public class ViewModel_OSC : ViewModelBase {
        private ObservableCollection<int> _Items;

        public ViewModel_OSC(DataService service) {
            service.OnChipChange += (DataItem item) =>
            {
                // A chip change only sets Family; even within the same family the setter reloads
                // the chip's frequency list.
                this.Family = item.Chip.Family;
            };
            service.OnLoad += (DataItem item) =>
            {
                this.Current = item;
                // The stored frequency is read before Family is set, since raising Value re-runs
                // the getter, which replaces a frequency the new list does not hold.
                var osc = item.OSC;
                // NX12M is set before LvrVoltage below, so the stored voltage is checked against
                // the list matching this chip.
                this.Family = item.Chip.Family;
                this.Value = osc;
                this.NX12M = item.Chip.MIC;
                this.LvrVoltage = item.LvrVoltage;
            };
        }

        private DataItem Current {
            get;
            set;
        }

        private ChipFamily _Family = ChipFamily.NY5;

        public ChipFamily Family {
            get {
                return this._Family;
            }

            set {
                if (this._Family != value) {
                    this._Family = value;
                    // Items takes the chip's collection itself, and its setter raises only when
                    // the reference differs.
                    this.Items = this.Current.Chip.SupportOSC;
                    this.RaisePropertyChanged("Unit");
                    this.RaisePropertyChanged("Value");

                    this.LVR_Visible = value == ChipFamily.NX11;
                } else {
                    // Same family, but the chip (and so its list) may still differ.
                    this.Items = this.Current.Chip.SupportOSC;
                    this.RaisePropertyChanged("Value");
                }
            }
        }

        public ObservableCollection<int> Items {
            get {
                return this._Items;
            }

            set {
                if (this._Items != value) {
                    this._Items = value;
                    this.RaisePropertyChanged("Items");
                }
            }
        }

        public string Unit {
            get {
                // NY8 chips label the frequency "MHz / 4T"; every other family uses plain "MHz".
                return this.Family == ChipFamily.NY8 ? "MHz / 4T" : "MHz";
            }
        }

        /// <summary>
        /// Stays 1 until a load or chip change supplies a list.
        /// </summary>
        private int _Value = 1;

        public int Value {
            get {
                // With Items still null the comparison is null rather than false, so the value is
                // returned unchecked. Otherwise, for example, Items {4, 8} with a stored 16 turns
                // the value into 4 and saves it to the item.
                if (this.Items?.Contains(this._Value) == false) {
                    this._Value = this.Items.FirstOrDefault();
                    this.Current.OSC = this._Value;
                }

                return this._Value;
            }

            set {
                if (this._Value != value) {
                    this._Value = value;
                    this.RaisePropertyChanged("Value");
                    this.Current.OSC = value;
                }
            }
        }

        private bool _LVR_Visible = true;

        public bool LVR_Visible {
            get {
                return this._LVR_Visible;
            }

            set {
                if (this._LVR_Visible != value) {
                    this._LVR_Visible = value;
                    this.RaisePropertyChanged("LVR_Visible");
                }
            }
        }

        private LvrVoltage _LvrVoltage = LvrVoltage.None;

        public LvrVoltage LvrVoltage {
            get {
                return this._LvrVoltage;
            }

            set {
                // A voltage not in the list for the current NX12M setting is ignored and the old
                // value kept.
                if (this._LvrVoltage != value && this.LvrList.Contains(value)) {
                    this._LvrVoltage = value;
                    this.RaisePropertyChanged("LvrVoltage");
                    this.Current.LvrVoltage = value;
                }
            }
        }

        private IList<LvrVoltage> LVR32_NX11M {
            get;
        } = new List<LvrVoltage> {
            LvrVoltage.V2_39,
            LvrVoltage.V2_33,
            LvrVoltage.V2_16,
            LvrVoltage.V2_29,
            LvrVoltage.V2_27
        };

        private IList<LvrVoltage> LVR32_NX12M {
            // V2_11 appears only in this list, and V2_27 only in the NX11M list.
            get;
        } = new List<LvrVoltage> {
            LvrVoltage.V2_11,
            LvrVoltage.V2_39,
            LvrVoltage.V2_33,
            LvrVoltage.V2_16,
            LvrVoltage.V2_29
        };

        private bool _NX12M = true;

        public bool NX12M {
            get {
                return this._NX12M;
            }

            set {
                if (this._NX12M != value) {
                    this._NX12M = value;
                    // Only LvrList is re-raised; the selected voltage is not re-checked against
                    // the new list.
                    this.RaisePropertyChanged("LvrList");
                }
            }
        }

        public IList<LvrVoltage> LvrList {
            get {
                return this.NX12M ? this.LVR32_NX12M : this.LVR32_NX11M;
            }
        }
    }
}
