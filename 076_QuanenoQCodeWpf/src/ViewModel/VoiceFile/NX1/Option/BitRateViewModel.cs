/*
 * Holds the NX1 bit-rate choices as nineteen fixed items and tracks the selected one.
 * ResetItemsSource marks which rates are allowed and selects a given rate, and SetValue selects
 * only allowed rates. Selection changes raise PropertyChanged and SelectedChangedCallback, and
 * also SelectedItemChanged unless it is suppressed.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Wpf.ViewModel.VoiceFile.NX1.Option {
    class BitRateViewMode : ViewModelBase {

        private BitRateItemViewModel _selectedItem;

        private bool _Editable;
        private bool _Visible;
        /// <summary>
        /// Sets IsSelectable on every item from list membership, then selects the item matching
        /// bitRate through the setter, so SelectedItemChanged fires. That item is chosen even if
        /// list excludes it, and a rate not in the catalogue selects null.
        /// </summary>
        public void ResetItemsSource(List<int> list,int bitRate) {
            foreach (var item in ItemsSource) {
                item.IsSelectable = list.Contains(item.Value);
            }
            SelectedItem = ItemsSource.FirstOrDefault(x => x.Value == bitRate);
        }

        public BitRateItemViewModel SelectedItem {
            get {
                return _selectedItem;
            }
            set {
                SetSelectedItem(value);
            }
        }

        public event Action<BitRateItemViewModel> SelectedItemChanged;

        public System.Action SelectedChangedCallback {
            get;set;
        }

        /// <summary>
        /// Uses a reference comparison, so reassigning the same item raises nothing. The callback
        /// always runs on a change, and the event runs only when raiseEvent is true.
        /// </summary>
        public void SetSelectedItem(BitRateItemViewModel value,bool raiseEvent = true) {
            if (_selectedItem != value) {
                _selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
                SelectedChangedCallback?.Invoke();
                if (raiseEvent) {
                    SelectedItemChanged?.Invoke(_selectedItem);
                }
            }
        }

        /// <summary>
        /// Reports 0 when nothing is selected.
        /// </summary>
        public int Value {
            get {
                if (SelectedItem != null) {
                    return SelectedItem.Value;
                }
                return 0;
            }
        }

        /// <summary>
        /// Unlike the bandwidth and factor versions, this handles no sentinel or default, and
        /// raiseEvent must be passed explicitly. A value with no selectable item leaves the
        /// selection unchanged.
        /// </summary>
        public void SetValue(int value,bool raiseEvent) {
            if (Value != value) {
                var item = ItemsSource.FirstOrDefault(x => x.Value == value && x.IsSelectable);
                if (item != null) {
                    SetSelectedItem(item, raiseEvent);
                }
            }
        }

        public bool Editable {
            get {
                return _Editable;
            }
            set {
                if (_Editable != value) {
                    _Editable = value;
                    RaisePropertyChanged(nameof(Editable));
                }
            }
        }


        public bool Visible {
            get {
                return _Visible;
            }
            set {
                if (_Visible != value) {
                    _Visible = value;
                    RaisePropertyChanged(nameof(Visible));
                }
            }
        }

        /// <summary>
        /// Values are in bits per second and Text shows kilobits with one decimal, so 15200 appears
        /// as "15.2". The list is descending and is created per instance.
        /// </summary>
        public IList<BitRateItemViewModel> ItemsSource {
            get;
        }= new List<BitRateItemViewModel> {
            new BitRateItemViewModel{ Value = 32000, Text = "32.0" },
            new BitRateItemViewModel{ Value = 28000, Text = "28.0" },
            new BitRateItemViewModel{ Value = 24000, Text = "24.0" },
            new BitRateItemViewModel{ Value = 20000, Text = "20.0" },
            new BitRateItemViewModel{ Value = 16000, Text = "16.0" },
            new BitRateItemViewModel{ Value = 15200, Text = "15.2" },
            new BitRateItemViewModel{ Value = 14400, Text = "14.4" },
            new BitRateItemViewModel{ Value = 13600, Text = "13.6" },
            new BitRateItemViewModel{ Value = 12800, Text = "12.8" },
            new BitRateItemViewModel{ Value = 12000, Text = "12.0" },
            new BitRateItemViewModel{ Value = 11200, Text = "11.2" },
            new BitRateItemViewModel{ Value = 10400, Text = "10.4" },
            new BitRateItemViewModel{ Value = 9600, Text = "9.6" },
            new BitRateItemViewModel{ Value = 8800, Text = "8.8" },
            new BitRateItemViewModel{ Value = 8000, Text = "8.0" },
            new BitRateItemViewModel{ Value = 7200, Text = "7.2" },
            new BitRateItemViewModel{ Value = 6500, Text = "6.5" },
            new BitRateItemViewModel{ Value = 5500, Text = "5.5" },
            new BitRateItemViewModel{ Value = 4500, Text = "4.5" },
        };
    }
    /// <summary>
    /// Adds nothing beyond its generic base with an int value.
    /// </summary>
    class BitRateItemViewModel:SelectedItemViewModel<int> {
    }
}
