/*
 * Holds the NX1 noise-filter EQ optimizer choice, seven steps from +3 to -3, and tracks the
 * selected step. Value and SetValue fall back to the item matching DefaultValue whenever nothing
 * is selected, the sentinel -1 is given or the value is unknown. Selection changes raise
 * PropertyChanged and, unless suppressed, SelectedItemChanged; there is no change callback here.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Wpf.ViewModel.VoiceFile.NY4.Option;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.ViewModel.VoiceFile.NX1.Option {
    class OprimizerViewModel : ViewModelBase {

        /// <summary>
        /// Static, so every instance shares the same item objects. Description labels only the two
        /// ends and the middle entry.
        /// </summary>
        public static List<OprimizerItemViewModel> ItemsSource { get; } = new List<OprimizerItemViewModel> {
                        new OprimizerItemViewModel{ Value = NoiseFilterEqOptimizerType.Sharp_3_0, Text = "+3", Description = "Sharp"},
            new OprimizerItemViewModel{ Value = NoiseFilterEqOptimizerType.Sharp_2_0, Text = "+2"},
            new OprimizerItemViewModel{ Value = NoiseFilterEqOptimizerType.Sharp_1_0, Text = "+1"},
            new OprimizerItemViewModel{ Value = NoiseFilterEqOptimizerType.Default, Text = "+0", Description = "Default"},
            new OprimizerItemViewModel{ Value = NoiseFilterEqOptimizerType.Blunt__1_0, Text = "-1"},
            new OprimizerItemViewModel{ Value = NoiseFilterEqOptimizerType.Blunt__2_0, Text = "-2"},
            new OprimizerItemViewModel{ Value = NoiseFilterEqOptimizerType.Blunt__3_0, Text = "-3",Description = "Original"},
        };

        private OprimizerItemViewModel _selectedItem;

        private bool _Visible;
        private bool _Editable;

        public OprimizerItemViewModel SelectedItem {
            get {
                return _selectedItem;
            }
            set {
                SetSelectedItem(value);
            }
        }

        /// <summary>
        /// Uses a reference comparison; a change fires only PropertyChanged and, optionally, the
        /// event.
        /// </summary>
        internal void SetSelectedItem(OprimizerItemViewModel value, bool raiseEvent = true) {
            if (_selectedItem != value) {
                _selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
                if (raiseEvent) {
                    SelectedItemChanged?.Invoke(_selectedItem);
                }
            }
        }

        public event Action<OprimizerItemViewModel> SelectedItemChanged;

        public NoiseFilterEqOptimizerType DefaultValue {
            get;
            set;
        }

        /// <summary>
        /// Reading Value with no selection selects the default item through the setter, which
        /// raises SelectedItemChanged as a side effect of a read. If no item matches DefaultValue,
        /// the null result is dereferenced and throws.
        /// </summary>
        public NoiseFilterEqOptimizerType Value {
            get {
                return (SelectedItem ?? (SelectedItem = ItemsSource.FirstOrDefault(x => x.Value == DefaultValue))).Value;
            }
            set {
                SetValue(value);
            }
        }

        /// <summary>
        /// Maps -1 and any unmatched value to the DefaultValue item; if that item is also missing,
        /// null is selected.
        /// </summary>
        public void SetValue(NoiseFilterEqOptimizerType value, bool raiseEvent = true) {
            var item = value == (NoiseFilterEqOptimizerType)(-1) ? ItemsSource.FirstOrDefault(x => x.Value == DefaultValue) : ItemsSource.FirstOrDefault(x => x.Value == value);
            SetSelectedItem(item ?? ItemsSource.FirstOrDefault(x => x.Value == DefaultValue), raiseEvent);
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
    }
}
