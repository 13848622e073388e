/*
 * Holds one pin's row on a resistor screen: the pin, its display number, its direction and a
 * resistor choice kept as a display string inside a CellViewModel. InputResistor converts between
 * IOArgumentType and that string through the Options dictionary. Options must be set before
 * InputResistor is assigned, because the setter ignores a value when Options is null or lacks that
 * key. Changes to the cell's Current are raised again as a change of Resistor, so an owning screen
 * can listen on this row alone.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.ViewModel.DirectKey;

namespace Quaneno.QCode.Wpf.ViewModel.InputResistor
{
    internal class IoResistorViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        private int _no;
        private IOPinUsedType _direction;
        private Dictionary<IOArgumentType, string> _options;
        private CellViewModel<string> _resistor = new CellViewModel<string>();

        public IoResistorViewModel(IoPin pin)
        {
            this.Pin = pin;
            this._resistor.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(this._resistor.Current))
                {
                    this.RaisePropertyChanged(nameof(this.Resistor));
                }
            };
        }

        public IoPin Pin { get; }

        public string PinName => this.Pin.ToString("F");

        public string Name => $"{this.Pin}";

        public int No
        {
            get => this._no;
            set
            {
                if (this._no == value) return;
                this._no = value;
                this.RaisePropertyChanged(nameof(this.No));
            }
        }

        public IOPinUsedType Direct
        {
            get => this._direction;
            set
            {
                if (this._direction != value)
                {
                    this._direction = value;
                    this.RaisePropertyChanged(nameof(this.Direct));
                }
            }
        }

        public IOArgumentType InputResistor
        {
            get
            {
                // Reverse lookup by display string; the first entry whose text equals the cell's
                // Current wins.
                if (this.Options != null)
                {
                    foreach (var ite in this.Options)
                    {
                        if (ite.Value == this.Resistor.Current)
                        {
                            return ite.Key;
                        }
                    }
                }

                // Falls back to STRONG when Options is unset or no text matches, for example
                // before any choice is made.
                return IOArgumentType.STRONG;
            }
            set
            {
                if (this.Options != null && this.Options.ContainsKey(value))
                {
                    this._resistor.Current = this.Options[value];
                }
            }
        }

        public Dictionary<IOArgumentType, string> Options
        {
            get => this._options;
            set
            {
                if (this._options != value)
                {
                    _options = value;
                    // The cell's choices follow the dictionary's order of values.
                    this._resistor.Options = this._options.Values.ToArray();
                }
            }
        }

        public CellViewModel<string> Resistor => this._resistor;
    }
}
