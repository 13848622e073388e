/*
 * Holds a single resistor choice as an integer Value for binding, where 2 means weak and any other
 * number reads as strong. Resistor translates between that integer and IOArgumentType. Weak and
 * Strong are plain labels with no change notification.
 */
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.ViewModel.InputResistor
{
    public class NY7InputResistorViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts at 2, so Resistor reads WEAK until set.
        /// </summary>
        private int _value = 2;

        public int Value
        {
            get => this._value;
            set
            {
                if (this._value != value)
                {
                    this._value = value;
                    this.RaisePropertyChanged(nameof(this.Value));
                }
            }
        }

        public IOArgumentType Resistor
        {
            get
            {
                if(this._value == 2)
                {
                    return IOArgumentType.WEAK;
                }
                return IOArgumentType.STRONG;
            }
            set
            {
                if(value == IOArgumentType.WEAK)
                {
                    this.Value = 2;
                }
                else
                {
                    // Every argument other than WEAK, STRONG included, maps to 1.
                    this.Value = 1;
                }
            }
        }

        public string Weak { get; set; }

        public string Strong { get; set; }
    }
}
