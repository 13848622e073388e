/*
 * Offers the supply-voltage choices of the current chip family and keeps the item's VDD within
 * them. NX11 and NX12 allow only V45, NY8 allows only V50, and every other family allows V30 or
 * V45. A family change raises Items, IsReadOnly and Value. Reading Value replaces an unsupported
 * voltage with the family's first choice and saves it to the item.
 */
namespace Quaneno.QFan.Wpf.ViewModel {
    using System.Collections.ObjectModel;
    using System.Linq;

    using GalaSoft.MvvmLight;

    using Quaneno.Core;
    using Quaneno.QFan.Wpf.Model;
    using Quaneno.QFan.Wpf.NYEnum;

    public class ViewModel_VDD : ViewModelBase {
        private ChipFamily _Family = ChipFamily.NY5;

        public ViewModel_VDD(DataService service) {
            // Family is private, so a chip change within the same family raises nothing and the
            // value stays as it is.
            service.OnChipChange += (DataItem item) =>
            {
                this.Family = item.Chip.Family;
            };
            service.OnLoad += (DataItem item) =>
            {
                this.Current = item;
                // The stored voltage is read before Family is set, since raising Value re-runs the
                // getter, which replaces a voltage the family does not support.
                var vdd = item.VDD;
                this.Family = item.Chip.Family;
                this.Value = vdd;
            };
        }

        private DataItem Current {
            get;
            set;
        }

        private ChipFamily Family {
            get {
                return this._Family;
            }

            set {
                if (this._Family != value) {
                    this._Family = value;
                    this.RaisePropertyChanged("Items");
                    this.RaisePropertyChanged("IsReadOnly");
                    this.RaisePropertyChanged("Value");
                }
            }
        }

        private ObservableCollection<VDDType> NX1 {
            get;
        } = new ObservableCollection<VDDType>{
            VDDType.V45
        };

        private ObservableCollection<VDDType> NY8 {
            get;
        } = new ObservableCollection<VDDType>{
            VDDType.V50
        };

        private ObservableCollection<VDDType> NY5 {
            get;
        } = new ObservableCollection<VDDType>{
            VDDType.V30,
            VDDType.V45
        };

        public ObservableCollection<VDDType> Items {
            get {
                switch (this.Family) {
                    case ChipFamily.NX12:
                    case ChipFamily.NX11:
                        return this.NX1;
                    case ChipFamily.NY8:
                        return this.NY8;
                    default:
                        return this.NY5;
                }
            }
        }

        /// <summary>
        /// True only for the two-choice list, which covers every family except NX11, NX12 and NY8.
        /// </summary>
        public bool IsReadOnly {
            get {
                return this.Items.Count > 1;
            }
        }

        private VDDType _Value = VDDType.V45;

        public VDDType Value {
            get {
                // Switching from NY5 to NY8 while holding V45, for example, makes the next read
                // return V50 and store it in the item.
                if (!this.Items.Contains(this._Value)) {
                    this._Value = this.Items.FirstOrDefault();
                    this.Current.VDD = this._Value;
                }
                return this._Value;
            }

            set {
                if (this._Value != value) {
                    this._Value = value;
                    this.RaisePropertyChanged("Value");
                    this.Current.VDD = value;
                }
            }
        }
    }
}
