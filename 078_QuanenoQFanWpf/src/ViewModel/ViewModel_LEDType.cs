/*
 * Keeps the list of selectable color modes in step with what the current chip supports, and shows
 * the RGB, brightness and two LED-data sub-panels only in RGB mode. The four child view models are
 * built from the same data service and handle their own data. On load the item's stored mode is
 * applied first, so a mode the chip lacks is then replaced while the list is reconciled. On a chip
 * change the list is reconciled and the panels' visibility is refreshed.
 */
namespace Quaneno.QFan.Wpf.ViewModel {
    using System.Collections.ObjectModel;
    using System.Linq;

    using GalaSoft.MvvmLight;

    using Quaneno.QFan.Wpf.Model;
    using Quaneno.QFan.Wpf.NYEnum;
    using Quaneno.QFan.Wpf.ViewModel.Option.LED;

    public class ViewModel_LEDType : ViewModelBase {
        public ViewModel_LEDType(DataService service) {
            this.RGB = new ViewModel_RGB(service);
            this.Brightness = new ViewModel_Brightness(service);
            this.Data0 = new ViewModel_LedData0(service);
            this.Data1 = new ViewModel_LedData1(service);

            service.OnChipChange += (DataItem item) =>
            {
                this.Initialize();
                this.RaiseVisible();
            };

            service.OnLoad += (DataItem item) =>
            {
                this.Current = item;
                // Current is set before Mode because the Mode setter writes the value back to the
                // item.
                this.Mode = item.Mode;
                this.Initialize();
            };
        }

        public ObservableCollection<ColorMode> ModeItems {
            get;
        } = new ObservableCollection<ColorMode> {
            ColorMode.Single,
            ColorMode.Multicolor,
            ColorMode.RGB
        };

        private DataItem Current {
            get;
            set;
        }

        public ViewModel_RGB RGB {
            get;
        }

        public ViewModel_Brightness Brightness {
            get;
        }

        public ViewModel_LedData0 Data0 {
            get;
        }

        public ViewModel_LedData1 Data1 {
            get;
        }

        private ColorMode _Mode = ColorMode.RGB;

        public ColorMode Mode {
            get {
                return this._Mode;
            }

            set {
                if (this._Mode != value) {
                    this._Mode = value;
                    if (this.Current != null) {
                        this.Current.Mode = this._Mode;
                    }
                    this.RaisePropertyChanged("Mode");
                    this.RaiseVisible();
                }
            }
        }

        /// <summary>
        /// The same collection is edited in place so the bound view keeps it. Supported modes are
        /// added first and unsupported ones removed second. If the selected mode is no longer
        /// offered, the first remaining one is taken, or the enum default if none remain; that goes
        /// through the Mode setter, which saves it to the item and refreshes visibility.
        /// </summary>
        private void Initialize() {
            foreach (ColorMode mode in this.Current.Chip.SupportMode) {
                if (!this.ModeItems.Contains(mode)) {
                    this.ModeItems.Add(mode);
                }
            }

            // Walking backwards lets RemoveAt run without skipping the element that shifts into
            // the removed slot.
            for (int i = this.ModeItems.Count - 1; i >= 0; i--) {
                if (!this.Current.Chip.SupportMode.Contains(this.ModeItems[i])) {
                    this.ModeItems.RemoveAt(i);
                }
            }

            if (!this.ModeItems.Contains(this.Mode)) {
                this.Mode = this.ModeItems.FirstOrDefault();
            }
        }

        /// <summary>
        /// All four sub-panels share one flag, true only in RGB mode.
        /// </summary>
        private void RaiseVisible() {
            this.RGB.Visible = this.Mode == ColorMode.RGB;
            this.Brightness.Visible = this.RGB.Visible;
            this.Data0.Visible = this.RGB.Visible;
            this.Data1.Visible = this.RGB.Visible;
        }
    }
}
