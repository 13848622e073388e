/*
 * Backs the NX1 bandwidth option with a fixed list of fifteen bandwidth items, tracks which one is
 * selected, and formats a recommended bandwidth for display. Callers mark which items may be
 * chosen through ResetItemSource. They then select either by item, through SelectedItem or
 * SetSelectedItem, or by enum through SetValue, which resolves the sentinel -1 to DefaultValue and
 * skips items that are not selectable. Every selection change raises PropertyChanged and
 * SelectedChangedCallBack, and also SelectedItemChanged unless the caller suppresses it.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.Audio.Encode.Util;

namespace Quaneno.QCode.Wpf.ViewModel.VoiceFile.NX1.Option
{
    class BandWidthViewModel : ViewModelBase {

        private BandWidthItemViewModel _selectedItem;

        private bool _Editable;
        private bool _Visible;
        /// <summary>
        /// Asks Rule for the recommended bandwidth, divides it by 1000 and formats it with one
        /// decimal. Values below 10 get two leading spaces, so 8000 yields "  8.0" while 16000
        /// yields "16.0".
        /// </summary>
        public string GetRecommendBandwidth(VoiceEncodingAlgorithm algorithm, VoiceEncodingFactor factor, int sampleRate) {
            var recommendBandwidth = Rule.GetNX1AlgorithmRecommendBandwidth(algorithm, factor,sampleRate) / 1000;
            if (recommendBandwidth < 10) {
                return string.Format("  {0:f1}", recommendBandwidth) ;
            } else {
                return recommendBandwidth.ToString("f1");
            }
        }

        /// <summary>
        /// Updates IsSelectable only for items whose value is a key in collection; items missing
        /// from it keep their previous flag. The current selection is left as it is, even if it has
        /// just become unselectable.
        /// </summary>
        public void ResetItemSource(Dictionary<VoiceEncodingBandwidth,bool> collection) {
            foreach (var item in ItemsSource) {
                if (collection.ContainsKey(item.Value)) {
                    item.IsSelectable = collection[item.Value];
                }
            }
        }

        public BandWidthItemViewModel SelectedItem {
            get {
                return _selectedItem;
            }
            set {
                SetSelectedItem(value);
            }
        }

        public event Action<BandWidthItemViewModel> SelectedItemChanged;
        public System.Action SelectedChangedCallBack { get; set; }
        /// <summary>
        /// Compares by reference and does nothing when the item is already selected. On a change
        /// the callback runs every time, while SelectedItemChanged runs only when raiseEvent is
        /// true, so programmatic updates can stay silent. The SelectedItem setter always raises the
        /// event.
        /// </summary>
        public void SetSelectedItem(BandWidthItemViewModel value,bool raiseEvent = true) {
            if (_selectedItem != value) {
                _selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
                SelectedChangedCallBack?.Invoke();
                if (raiseEvent) {
                    SelectedItemChanged?.Invoke(_selectedItem);
                }
            }
        }

        public VoiceEncodingBandwidth DefaultValue {
            get;
            set;
        }

        /// <summary>
        /// Returns the enum cast from -1 when nothing is selected, the same sentinel that SetValue
        /// maps to DefaultValue.
        /// </summary>
        public VoiceEncodingBandwidth Value {
            get {
                if(SelectedItem != null) {
                    return SelectedItem.Value;
                }
                return (VoiceEncodingBandwidth)(-1);
            }
        }

        /// <summary>
        /// Picks the first item that has the requested value and is also selectable; if none
        /// matches, the selection stays unchanged without error. No lookup happens when Value
        /// already equals the target, even if that item is no longer selectable.
        /// </summary>
        public void SetValue(VoiceEncodingBandwidth value,bool raiseEvent = true) {
            if (value == (VoiceEncodingBandwidth)(-1)) {
                value = DefaultValue;
            }
            if (Value != value) {
                var item = ItemsSource.FirstOrDefault(x => x.Value == value && x.IsSelectable);
                if (item != null) {
                    SetSelectedItem(item,raiseEvent);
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
        /// Built per instance in descending bandwidth order; each Text comes from the enum
        /// description, or an empty string when that is null.
        /// </summary>
        public IList<BandWidthItemViewModel> ItemsSource {
            get;
        } = new List<BandWidthItemViewModel> {
            new BandWidthItemViewModel{ Value = VoiceEncodingBandwidth._16000, Text = VoiceEncodingBandwidth._16000.GetDescription() ?? "" },
            new BandWidthItemViewModel{ Value = VoiceEncodingBandwidth._14000, Text = VoiceEncodingBandwidth._14000.GetDescription() ?? "" },
            new BandWidthItemViewModel{ Value = VoiceEncodingBandwidth._12000, Text = VoiceEncodingBandwidth._12000.GetDescription() ?? "" },
            new BandWidthItemViewModel{ Value = VoiceEncodingBandwidth._10000, Text = VoiceEncodingBandwidth._10000.GetDescription() ?? "" },
            new BandWidthItemViewModel{ Value = VoiceEncodingBandwidth._8000, Text = VoiceEncodingBandwidth._8000.GetDescription() ?? "" },
            new BandWidthItemViewModel{ Value = VoiceEncodingBandwidth._7600, Text = VoiceEncodingBandwidth._7600.GetDescription() ?? "" },
            new BandWidthItemViewModel{ Value = VoiceEncodingBandwidth._7200, Text = VoiceEncodingBandwidth._7200.GetDescription() ?? "" },
            new BandWidthItemViewModel{ Value = VoiceEncodingBandwidth._6800, Text = VoiceEncodingBandwidth._6800.GetDescription() ?? "" },
            new BandWidthItemViewModel{ Value = VoiceEncodingBandwidth._6400, Text = VoiceEncodingBandwidth._6400.GetDescription() ?? "" },
            new BandWidthItemViewModel{ Value = VoiceEncodingBandwidth._6000, Text = VoiceEncodingBandwidth._6000.GetDescription() ?? "" },
            new BandWidthItemViewModel{ Value = VoiceEncodingBandwidth._5600, Text = VoiceEncodingBandwidth._5600.GetDescription() ?? "" },
            new BandWidthItemViewModel{ Value = VoiceEncodingBandwidth._5200, Text = VoiceEncodingBandwidth._5200.GetDescription() ?? "" },
            new BandWidthItemViewModel{ Value = VoiceEncodingBandwidth._4800, Text = VoiceEncodingBandwidth._4800.GetDescription() ?? "" },
            new BandWidthItemViewModel{ Value = VoiceEncodingBandwidth._4400, Text = VoiceEncodingBandwidth._4400.GetDescription() ?? "" },
            new BandWidthItemViewModel{ Value = VoiceEncodingBandwidth._4000, Text = VoiceEncodingBandwidth._4000.GetDescription() ?? "" },
        };

    }

    /// <summary>
    /// Adds nothing of its own; value, text and selectability come from the generic base.
    /// </summary>
    class BandWidthItemViewModel : SelectedItemViewModel<VoiceEncodingBandwidth> {
    }
}
