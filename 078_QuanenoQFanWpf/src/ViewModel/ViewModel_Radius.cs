/*
 * Mirrors the picture service's ring layout (Inside, LED_Width and LED_Gap) for editing, and
 * writes each edit back to that service. On load the service is swapped and its three values are
 * copied in. Because the backing field is assigned before the copy, each property setter that sees
 * a changed value immediately writes that same value back to the new service.
 */
namespace Quaneno.QFan.Wpf.ViewModel {
    using GalaSoft.MvvmLight;
    using Model;
    using Service;

    public class ViewModel_Radius : ViewModelBase {
        private PictureService _Service;

        public ViewModel_Radius(DataService service) {
            service.OnLoad += (DataItem item) =>
            {
                this.Service = item.PicService;
            };
        }

        private PictureService Service {
            get {
                return this._Service;
            }

            // The Service setter reads from the incoming service directly, while the three
            // property setters skip the write-back whenever no service is loaded yet.
            set {
                if (this._Service != value) {
                    this._Service = value;
                    this.Inside = value.Inside;
                    this.LED_Width = value.LED_Width;
                    this.LED_Gap = value.LED_Gap;
                }
            }
        }

        /// <summary>
        /// Inside starts at 50, LED_Width at 10 and LED_Gap at 0 until a service is loaded.
        /// </summary>
        private int inside = 50;

        public int Inside {
            get {
                return this.inside;
            }
            set {
                if (this.inside != value) {
                    this.inside = value;
                    this.RaisePropertyChanged("Inside");
                    if (this.Service != null) {
                        this.Service.Inside = value;
                    }
                }
            }
        }

        private int ledLength = 10;

        public int LED_Width {
            get {
                return this.ledLength;
            }
            set {
                if (this.ledLength != value) {
                    this.ledLength = value;
                    this.RaisePropertyChanged("LED_Width");
                    if (this.Service != null) {
                        this.Service.LED_Width = value;
                    }
                }
            }
        }

        private int _LedGap;

        public int LED_Gap {
            get {
                return this._LedGap;
            }
            set {
                if (this._LedGap != value) {
                    this._LedGap = value;
                    this.RaisePropertyChanged("LED_Gap");
                    if (this.Service != null) {
                        this.Service.LED_Gap = value;
                    }
                }
            }
        }
    }
}
