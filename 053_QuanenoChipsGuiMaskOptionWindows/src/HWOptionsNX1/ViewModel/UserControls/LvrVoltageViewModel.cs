/*
 * Exposes the LVR panel as plain bindable state: five slot labels, five foreground brushes,
 * visibility for slots 1 to 4, and the chosen slot. The class computes nothing itself. An owner
 * writes the labels, colours and visibility from outside, and the view binds to them. Slot 0 has
 * no visibility property here, while slots 1 to 4 start Visible until the owner changes them.
 * Every setter returns early on an equal value, so PropertyChanged fires only on a real change,
 * and a burst of assignments with unchanged values produces no view updates.
 */
using System.Windows.Media;
using System.Windows;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.ViewModel.UserControls
{
    /// <summary>
    /// The LVR level panel: five slots whose labels and colours depend on the body and clock, and the
    /// chosen slot.
    /// </summary>
    public class LvrVoltageViewModel : ViewModelBase
    {
        /// <summary>
        /// Slot label texts, null until the owner fills them. The owner rewrites them when the body
        /// or clock changes.
        /// </summary>
        private string _voltageItem0;
        private string _voltageItem1;
        private string _voltageItem2;
        private string _voltageItem3;
        private string _voltageItem4;
        /// <summary>
        /// Slot foreground brushes, null until set. The setters compare them by reference.
        /// </summary>
        private Brush _item0Foreground;
        private Brush _item1Foreground;
        private Brush _item2Foreground;
        private Brush _item3Foreground;
        private Brush _item4Foreground;
        /// <summary>
        /// Slots 1 to 4 start Visible, so every slot shows until the owner hides the ones it does
        /// not need.
        /// </summary>
        private Visibility _voltageItem1Visibility = Visibility.Visible;
        private Visibility _voltageItem2Visibility = Visibility.Visible;
        private Visibility _voltageItem3Visibility = Visibility.Visible;
        private Visibility _voltageItem4Visibility = Visibility.Visible;
        /// <summary>
        /// The chosen slot. It is stored separately from the labels, brushes and visibility, so
        /// changing it raises only its own PropertyChanged.
        /// </summary>
        private SelectedVoltageIndex _lvrVoltageIndex;

        public string VoltageItem0
        {
            get { return _voltageItem0; }
            set
            {
                // Strings compare by value, so writing the same label text again is silent even
                // when it is a different string instance.
                if (_voltageItem0 == value) return;
                _voltageItem0 = value;
                RaisePropertyChanged(nameof(VoltageItem0));
            }
        }

        public string VoltageItem1
        {
            get { return _voltageItem1; }
            set
            {
                if (_voltageItem1 == value) return;
                _voltageItem1 = value;
                RaisePropertyChanged(nameof(VoltageItem1));
            }
        }

        public string VoltageItem2
        {
            get { return _voltageItem2; }
            set
            {
                if (_voltageItem2 == value) return;
                _voltageItem2 = value;
                RaisePropertyChanged(nameof(VoltageItem2));
            }
        }

        public string VoltageItem3
        {
            get { return _voltageItem3; }
            set
            {
                if (_voltageItem3 == value) return;
                _voltageItem3 = value;
                RaisePropertyChanged(nameof(VoltageItem3));
            }
        }

        public string VoltageItem4
        {
            get { return _voltageItem4; }
            set
            {
                if (_voltageItem4 == value) return;
                _voltageItem4 = value;
                RaisePropertyChanged(nameof(VoltageItem4));
            }
        }

        public Brush Item0Foreground
        {
            get { return _item0Foreground; }
            set
            {
                // Brush does not overload ==, so this compares references. A new brush object of
                // the same colour still counts as a change and notifies, while reusing the same
                // brush instance does not.
                if (_item0Foreground == value) return;
                _item0Foreground = value;
                RaisePropertyChanged(nameof(Item0Foreground));
            }
        }

        public Brush Item1Foreground
        {
            get { return _item1Foreground; }
            set
            {
                if (_item1Foreground == value) return;
                _item1Foreground = value;
                RaisePropertyChanged(nameof(Item1Foreground));
            }
        }

        public Brush Item2Foreground
        {
            get { return _item2Foreground; }
            set
            {
                if (_item2Foreground == value) return;
                _item2Foreground = value;
                RaisePropertyChanged(nameof(Item2Foreground));
            }
        }

        public Brush Item3Foreground
        {
            get { return _item3Foreground; }
            set
            {
                if (_item3Foreground == value) return;
                _item3Foreground = value;
                RaisePropertyChanged(nameof(Item3Foreground));
            }
        }

        public Brush Item4Foreground
        {
            get { return _item4Foreground; }
            set
            {
                if (_item4Foreground == value) return;
                _item4Foreground = value;
                RaisePropertyChanged(nameof(Item4Foreground));
            }
        }

        public Visibility VoltageItem1Visibility
        {
            get { return _voltageItem1Visibility; }
            set
            {
                // Visibility is an enum, so Hidden and Collapsed are different values, and a
                // switch between them notifies like any other change.
                if (_voltageItem1Visibility == value) return;
                _voltageItem1Visibility = value;
                RaisePropertyChanged(nameof(VoltageItem1Visibility));
            }
        }

        public Visibility VoltageItem2Visibility
        {
            get { return _voltageItem2Visibility; }
            set
            {
                if (_voltageItem2Visibility == value) return;
                _voltageItem2Visibility = value;
                RaisePropertyChanged(nameof(VoltageItem2Visibility));
            }
        }

        public Visibility VoltageItem3Visibility
        {
            get { return _voltageItem3Visibility; }
            set
            {
                if (_voltageItem3Visibility == value) return;
                _voltageItem3Visibility = value;
                RaisePropertyChanged(nameof(VoltageItem3Visibility));
            }
        }

        public Visibility VoltageItem4Visibility
        {
            get { return _voltageItem4Visibility; }
            set
            {
                if (_voltageItem4Visibility == value) return;
                _voltageItem4Visibility = value;
                RaisePropertyChanged(nameof(VoltageItem4Visibility));
            }
        }

        public SelectedVoltageIndex LvrVoltageIndex
        {
            get { return _lvrVoltageIndex; }
            set
            {
                // Enum comparison: only a move to a different slot notifies the view.
                if (_lvrVoltageIndex == value) return;
                _lvrVoltageIndex = value;
                RaisePropertyChanged(nameof(LvrVoltageIndex));
            }
        }
    }
}
