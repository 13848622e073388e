/*
 * Tracks the LED count of the current data item and keeps it within the chip's limit. On load it
 * moves its chip-change and LED-count subscriptions from the previous item to the new one and
 * copies that item's count. Later count changes from the picture service are mirrored here. A chip
 * change only ever lowers the count.
 */
namespace Quaneno.QFan.Wpf.ViewModel {
    using GalaSoft.MvvmLight;

    using Quaneno.QFan.Wpf.Command;
    using Quaneno.QFan.Wpf.Model;

    public class ViewModel_IOPin : ViewModelBase {
        private DataItem _CurrentItem;

        public ViewModel_IOPin(DataService service) {
            this.IOCommand = new IOPinCommand(service);
            service.OnLoad += item =>
            {
                this.CurrentItem = item;
            };
        }

        public DataItem CurrentItem {
            get {
                return this._CurrentItem;
            }

            // Unsubscribing from the old item first means a replaced item's events no longer
            // change this count.
            set {
                if (this._CurrentItem != value) {
                    if (this._CurrentItem != null) {
                        this._CurrentItem.OnChipChanged -= this.CurrentItem_OnChipChanged;
                        this._CurrentItem.PicService.OnLedCountChanged -= this.OnLedCountChanged;
                    }

                    this._CurrentItem = value;

                    if (this._CurrentItem != null) {
                        this._CurrentItem.OnChipChanged += this.CurrentItem_OnChipChanged;
                        this._CurrentItem.PicService.OnLedCountChanged += this.OnLedCountChanged;

                        this.LEDCount = this._CurrentItem.PicService.LedCount;
                    }
                }
            }
        }

        /// <summary>
        /// Lowers the count but never raises it: 16 LEDs on a chip allowing 12 becomes 12, while 8
        /// stays 8.
        /// </summary>
        private void CurrentItem_OnChipChanged(DataItem item) {
            if (this.LEDCount > item.Chip.MaxLEDCount) {
                this.LEDCount = item.Chip.MaxLEDCount;
            }
        }

        private void OnLedCountChanged(int count) {
            this.LEDCount = count;
        }

        /// <summary>
        /// Stays 12 until an item is loaded.
        /// </summary>
        private int ledCount = 12;

        public int LEDCount {
            get {
                return this.ledCount;
            }

            set {
                if (this.ledCount != value) {
                    this.ledCount = value;
                    this.RaisePropertyChanged("LEDCount");
                }
            }
        }

        public System.Windows.Input.ICommand IOCommand {
            get;
        }
    }
}
