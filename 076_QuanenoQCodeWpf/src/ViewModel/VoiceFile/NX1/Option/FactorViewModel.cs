/*
 * Holds the NX1 factor choices and switches the visible list between two fixed catalogues, one for
 * ADPCM and one for sub-band encoding. A Reset method must run before SetValue, since ItemsSource
 * starts as null and SetValue searches it. ResetItemsSource_Subband updates selectability and
 * selects through the setter, raising SelectedItemChanged, while ResetItemsSource_ADPCM selects
 * silently. Every selection change raises PropertyChanged and SelectedItemChangedCallback.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Encode.Util;
using Quaneno.QCode.Wpf.ViewModel.VoiceFile.IxbeZo.Option;

namespace Quaneno.QCode.Wpf.ViewModel.VoiceFile.NX1.Option {
    class FactorViewModel : ViewModelBase {

        /// <summary>
        /// Points at either ADPCM_Factors or SUSBAND_Factors, and stays null until a Reset method
        /// assigns it.
        /// </summary>
        private IList<FactorItemViewModel> _ItemsSource;

        private FactorItemViewModel _selectedItem;

        private bool _Visible;

    

        /// <summary>
        /// Indexes list for every sub-band item, so each factor in SUSBAND_Factors must be a key,
        /// or a KeyNotFoundException is thrown. The list is swapped in before the selection, so
        /// bindings see the new items first. A value absent from the catalogue selects null.
        /// </summary>
        public void ResetItemsSource_Subband(Dictionary<VoiceEncodingFactor,bool> list,VoiceEncodingFactor value) {
            foreach (var item in SUSBAND_Factors) {
                item.IsSelectable = list[item.Value];
            }
            var factor = SUSBAND_Factors.FirstOrDefault(x=>x.Value == value);
            ItemsSource = SUSBAND_Factors;
            SelectedItem = factor;
        }

        /// <summary>
        /// Leaves IsSelectable untouched on the ADPCM items and passes raiseEvent false, so only
        /// PropertyChanged and the callback fire, not SelectedItemChanged.
        /// </summary>
        public void ResetItemsSource_ADPCM(VoiceEncodingFactor value) {
            var factor = ADPCM_Factors.FirstOrDefault(x => x.Value == value);
            ItemsSource = ADPCM_Factors;
            SetSelectedItem(factor, false);
        }

        /// <summary>
        /// Raises PropertyChanged only when a different list instance is assigned; reassigning the
        /// same catalogue is silent.
        /// </summary>
        public IList<FactorItemViewModel> ItemsSource {
            get {
                return _ItemsSource;
            }
            set {
                if (_ItemsSource != value) {
                    _ItemsSource = value;
                    RaisePropertyChanged(nameof(ItemsSource));
                }
            }
        }

        public FactorItemViewModel SelectedItem {
            get {
                return _selectedItem;
            }
            set {
                SetSelectedItem(value);
            }
        }

        public System.Action SelectedItemChangedCallback { get; set; }

        public event Action<FactorItemViewModel> SelectedItemChanged;
        /// <summary>
        /// The reference comparison guards against repeated notifications. The callback always runs
        /// on a change, and the event runs only when raiseEvent is true.
        /// </summary>
        public void SetSelectedItem(FactorItemViewModel value, bool raiseEvent = true) {
            if (_selectedItem != value) {
                _selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
                SelectedItemChangedCallback?.Invoke();
                if (raiseEvent) {
                    SelectedItemChanged?.Invoke(_selectedItem);
                }
            }
        }

        /// <summary>
        /// Returns the enum cast from -1 when nothing is selected.
        /// </summary>
        public VoiceEncodingFactor Value {
            get {
                if(SelectedItem != null) {
                    return SelectedItem.Value;
                }
                return (VoiceEncodingFactor)(-1);
            }
        }

        /// <summary>
        /// Searches only the current ItemsSource. A value found solely in the other catalogue, or
        /// one that is not selectable, leaves the selection unchanged.
        /// </summary>
        public void SetValue(VoiceEncodingFactor value, bool raiseEvent = true) {
            if (Value != value) {
                var item = ItemsSource.FirstOrDefault(x => x.Value == value && x.IsSelectable);
                if (item != null) {
                    SetSelectedItem(item, raiseEvent);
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


        #region 数据来源

        /// <summary>
        /// Twelve ADPCM factors; Description is set on three entries only (H, MH and L), and the
        /// rest leave it unset.
        /// </summary>
        IList<FactorItemViewModel> ADPCM_Factors { get; } = new List<FactorItemViewModel>{
                        new FactorItemViewModel{ Value = VoiceEncodingFactor.H, Description = " H"},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.Hminus},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.Hbasic},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.Hlessplus},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.Hless},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.Hlessminus},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.MH, Description = " M"},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.MHminus},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.MHbasic},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.MHless},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.MHlessminus},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.L, Description = " L"},
        };
        /// <summary>
        /// Nineteen sub-band factors, with the plain factor values placed between the SUB_ entries.
        /// These are distinct objects from the ADPCM_Factors items, so their IsSelectable flags are
        /// tracked separately. Description is set on three entries only.
        /// </summary>
        IList<FactorItemViewModel> SUSBAND_Factors { get; } = new List<FactorItemViewModel>{
            new FactorItemViewModel{ Value = VoiceEncodingFactor.SUB_H, Description = " H"},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.SUB_Hminus},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.SUB_Hbasic},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.SUB_Hless},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.H,},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.Hminus,},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.Hbasic,},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.Hlessplus,},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.Hless,},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.Hlessminus, Description = " M"},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.MH,},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.MHminus,},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.MHbasic,},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.MHless,},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.MHlessminus,},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.L},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.SUB_MHless},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.SUB_MHlessminus},
            new FactorItemViewModel{ Value = VoiceEncodingFactor.SUB_L, Description = " L"},
 
        };
        #endregion
    }
}
