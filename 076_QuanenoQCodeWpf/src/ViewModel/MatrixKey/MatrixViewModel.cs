/*
 * Dialog view-model that pairs a MatrixPadViewModel with a list of free pins. The constructor
 * builds that list, fills the pad from the manager's current matrix pins and subscribes to the
 * pad's events. When the pad gives up a header's pin, the pin goes back into the list in port and
 * feet order. When the pad adds a header, the first enabled non-GND free pin is moved onto it.
 * Clicking a free pin moves it to the selected header. OK is enabled only when the headers are
 * valid and the grid is large enough. NX1MatrixViewModel adds a check on the row pins' sequence.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.ViewModel.MatrixKey.MatrixCell;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.MatrixKey {
    public class MatrixViewModel : ViewModelBase {
        private ICommand _setPinCommand;
        private ICommand _OKCommand;

        public MatrixPadViewModel Pad { get; } = new MatrixPadViewModel();

        public MatrixViewModel(IoPinManager manager) {
            // Special pins with matrix capability are offered unless they are already matrix
            // outputs. Pins of the listed used types are added after them.
            foreach (var pin in manager.SpecialIoPins) {
                if (manager.PinHasCapability(pin, IOPinUsedType.Matrix) && !manager.MatrixOutputs.Contains(pin)) {
                    AvailablePins.Add(new AvailableItem(pin) { ClickCommand = SetPinCommand });
                }
            }
            foreach (var pin in manager.GetPins(IOPinUsedType.None, IOPinUsedType.IntExt1, IOPinUsedType.IntExt2)) {
                AvailablePins.Add(new AvailableItem(pin) { ClickCommand = SetPinCommand });
            }
            Pad.Initialize(manager.MatrixInputs, manager.MatrixOutputs);
            Pad.RemovedCell += OnPadRemovedPin;
            Pad.AddCell += OnPadAddPin;

            // Only SelectedCell changes are acted on, to update whether GND may be chosen.
            Pad.PropertyChanged += OnPropertyChanged;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == nameof(Pad.SelectedCell)) {
                CheckAvailablePinEnabled();
            }
        }

        /// <summary>
        /// Finds the GND item by parsing each item's text back into a pin. GND is enabled only when
        /// a column header or nothing is selected, so it cannot be placed on a row. The loop stops
        /// at the first GND match, and other items are left as they are.
        /// </summary>
        protected virtual void CheckAvailablePinEnabled() {
            foreach (var availablePin in AvailablePins) {
                if (IoPin.Create(availablePin.ToString(), out var pin)) {
                    if (pin.Equals(IoPin.GND)) {
                        availablePin.Enabled = Pad.XCellSelected || Pad.SelectedCell == null;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing here; NX1MatrixViewModel overrides it.
        /// </summary>
        protected virtual void CheckPinValid() {

        }

        /// <summary>
        /// A null pin, or one already listed, is skipped because AvailablePinContains returns true
        /// for both. Otherwise the pin goes before the first item with a greater port, or the same
        /// port and greater feet, which keeps the list in order. For example, items at (1,2), (1,5)
        /// and (2,0) receive a returned (1,3) at index 1.
        /// </summary>
        private void OnPadRemovedPin(object sender, RemoveCellEventArgs e) {
            if (!AvailablePinContains(e.Cell.Pin)) {
                for (int i = 0; i < _availablePins.Count; i++) {
                    IoPin pin = _availablePins[i].Pin;
                    if (pin.Port > e.Cell.Pin.Port || pin.Port == e.Cell.Pin.Port && pin.Feet > e.Cell.Pin.Feet) {
                        _availablePins.Insert(i, new AvailableItem(e.Cell.Pin) { ClickCommand = SetPinCommand });
                        CheckAvailablePinEnabled();
                        return;
                    }
                }
                _availablePins.Add(new AvailableItem(e.Cell.Pin) {  ClickCommand = SetPinCommand });
                CheckAvailablePinEnabled();
            }
        }

        /// <summary>
        /// Only an empty header gets a pin. The first enabled item that is not GND is removed and
        /// assigned. The break right after Remove stops the loop before the enumerator meets the
        /// changed collection.
        /// </summary>
        private void OnPadAddPin(object sender, AddCellEventArgs e) {
            if (e.Cell != null) {
                if (!string.IsNullOrEmpty(e.Cell.Text)) {
                    return;
                }
                foreach (var pin in AvailablePins) {
                    if (pin.Enabled && pin.ToString() != IoPin.GND.ToString()) {
                        AvailablePins.Remove(pin);
                        e.Cell.Pin = pin.Pin;
                        CheckPinValid();
                        break;
                    }
                }
            }
        }

        private ObservableCollection<AvailableItem> _availablePins = new ObservableCollection<AvailableItem>();
        public ObservableCollection<AvailableItem> AvailablePins {
            get { return _availablePins; }
            private set {
                if (_availablePins != value) {
                    _availablePins = value;
                    RaisePropertyChanged("AvailablePins");
                }
            }
        }

        /// <summary>
        /// Treats null as already present, so callers do nothing for a header without a pin. The
        /// search relies on AvailableItem comparing equal to a bare IoPin.
        /// </summary>
        public bool AvailablePinContains(IoPin pin) {
            if (pin == null) {
                return true;
            }
            return AvailablePins.FirstOrDefault(p => p.Equals(pin)) != null;
        }


        public ICommand SetPinCommand {
            get {
                return _setPinCommand ?? (_setPinCommand = new RelayCommand<AvailableItem>(p => OnSetPin(p)));
            }
        }

        /// <summary>
        /// The item leaves the list before assignment. Any pin the header held comes back through
        /// RemovedCell and OnPadRemovedPin.
        /// </summary>
        private void OnSetPin(AvailableItem item) {
            if (Pad.SelectedCell != null) {
                AvailablePins.Remove(item);
                Pad.SetSelectedCellPin(item.Pin);
                CheckPinValid();
            }
        }



        public ICommand OKCommand {
            get {
                // Setting DialogResult on the window passed in closes a window opened with
                // ShowDialog and reports true.
                return _OKCommand ?? (_OKCommand = new RelayCommand<Window>(w => { w.DialogResult = true; }, CanOK));
            }
        }

        /// <summary>
        /// An empty matrix is accepted, and any header marked invalid blocks OK. Otherwise there
        /// must be more keys than header pins, minus one when GND sits on a column. For example, 2
        /// columns by 3 rows gives 6 &gt; 5, so OK is allowed. A 2 by 2 grid gives 4 &gt; 4, which
        /// fails, but with GND on a column it gives 4 &gt; 3, which passes.
        /// </summary>
        private bool CanOK(Window w) {
            int XCount = Pad.XCells.Count;
            int YCount = Pad.YCells.Count;
            if (XCount + YCount <= 0) {
                return true;
            }
            if (Pad.YCells.FirstOrDefault(c => c.Valid == false) != null || Pad.XCells.FirstOrDefault(c => c.Valid == false) != null) {
                return false;
            }
            int gndCount = Pad.XCells.FirstOrDefault(c => c.Text == IoPin.GND.ToString()) == null ? 0 : 1;
            return XCount * YCount > (XCount + YCount) - gndCount;
        }
    }
    class NX1MatrixViewModel : MatrixViewModel {
        public NX1MatrixViewModel(IoPinManager manager) : base(manager) {
        }
        /// <summary>
        /// Runs only when a row header is selected and there are at least two rows. The first row
        /// with a parsable pin sets the anchor. count grows by one for each later row, empty ones
        /// included. A later pin on the anchor's port is valid only if its feet equal the anchor's
        /// feet plus count. A higher port becomes the new anchor with count reset, and a lower port
        /// is invalid. For example, rows (1,2), (1,3), (1,5) give valid, valid (3 = 2 + 1) and
        /// invalid (5 ≠ 2 + 2). Rows with empty text keep their Valid value.
        /// </summary>
        protected override void CheckPinValid() {
            if (Pad.YCellSelected) {
                if (Pad.YCells.Count > 1) {
                    IoPin p = null;
                    int count = 0;
                    for (int i = 0; i < Pad.YCells.Count; i++) {
                        if (p != null) {
                            count++;
                        }
                        if (!string.IsNullOrEmpty(Pad.YCells[i].Text) && IoPin.Create(Pad.YCells[i].Text, out IoPin tpin)) {
                            if (p == null) {
                                p = tpin;
                                Pad.YCells[i].Valid = true;
                            } else {
                                if (tpin.Port == p.Port) {
                                    Pad.YCells[i].Valid = tpin.Feet == p.Feet + count;
                                } else if (tpin.Port > p.Port) {
                                    Pad.YCells[i].Valid = true;
                                    p = tpin;
                                    count = 0;
                                } else {
                                    Pad.YCells[i].Valid = false;
                                }
                            }

                        }

                    }
                }
            }

        }

    }

    /// <summary>
    /// Carries the header whose pin is being given up; the handler reads the header's Pin.
    /// </summary>
    public class RemoveCellEventArgs : EventArgs {
        public RemoveCellEventArgs(MatrixPinHeaderCell cell) {
            Cell = cell;
        }

        public MatrixPinHeaderCell Cell { get; private set; }
    }

    /// <summary>
    /// Carries the newly added header, which the handler may give a pin.
    /// </summary>
    public class AddCellEventArgs : EventArgs {
        public AddCellEventArgs(MatrixPinHeaderCell cell) {
            Cell = cell;
        }

        public MatrixPinHeaderCell Cell { get; private set; }
    }

    /// <summary>
    /// A pin offered for the matrix; a click puts it on the selected row or column. It equals its
    /// pin, so the list can be searched by pin.
    /// </summary>
    public class AvailableItem : ViewModelBase {
        /// <summary>
        /// Items start enabled; only GND's flag is changed, by CheckAvailablePinEnabled.
        /// </summary>
        private bool _enabled = true;

        public AvailableItem(IoPin pin) {
            Pin = pin;
        }

        public IoPin Pin { get; }

        public ICommand ClickCommand { get; set; }

        public bool Enabled {
            get { return _enabled; }
            set {
                if (_enabled != value) {
                    _enabled = value;
                    RaisePropertyChanged(nameof(Enabled));
                }
            }
        }

        public override bool Equals(object obj) {
            return obj is AvailableItem item ? Pin.Equals(item.Pin) : Pin.Equals(obj);
        }

        /// <summary>
        /// Hashing by pin keeps the hash consistent with Equals.
        /// </summary>
        public override int GetHashCode() {
            return Pin.GetHashCode();
        }

        /// <summary>
        /// The pin's text is what CheckAvailablePinEnabled parses and what OnPadAddPin compares
        /// with GND's text.
        /// </summary>
        public override string ToString() {
            return Pin.ToString();
        }
    }
}
