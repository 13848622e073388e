/*
 * Holds the settings of a linear ruler on top of the shared offsets and scale lengths: integer
 * Maximum, Minimum, Range and Incremental, plus a double DisplayValue. Each setter raises
 * PropertyChanged only when the value actually changes.
 */
namespace Quaneno.Audio.Gui.Core
{
    using System;
    using System.Windows;

    internal class Linear_RulerProperties : Abstract_RulerProperties
    {
        private int _maximum = 100;
        private int _minimum = 0;
        private int _range = 100;
        private int _incremental = 1;
        private double _displayValue = 100;

        public int Maximum
        {
            get { return _maximum; }
            set { if (_maximum != value) { _maximum = value; OnPropertyChanged(nameof(Maximum)); } }
        }

        public int Minimum
        {
            get { return _minimum; }
            set { if (_minimum != value) { _minimum = value; OnPropertyChanged(nameof(Minimum)); } }
        }

        /// <summary>
        /// Range is stored on its own; this class does not keep it equal to Maximum minus Minimum.
        /// </summary>
        public int Range
        {
            get { return _range; }
            set { if (_range != value) { _range = value; OnPropertyChanged(nameof(Range)); } }
        }

        public int Incremental
        {
            get { return _incremental; }
            set { if (_incremental != value) { _incremental = value; OnPropertyChanged(nameof(Incremental)); } }
        }

        public double DisplayValue
        {
            get { return _displayValue; }
            set { if (_displayValue != value) { _displayValue = value; OnPropertyChanged(nameof(DisplayValue)); } }
        }

        /// <summary>
        /// Raises the DisplayValue notification even though the value is unchanged, which the
        /// equality check in its setter never does.
        /// </summary>
        internal void OnDisplayValueChanged() { OnPropertyChanged(nameof(DisplayValue)); }

        /// <summary>
        /// A point paired with a double, stored without change notification.
        /// </summary>
        internal Tuple<Point, double> MouseLeftDownInformation { get; set; }
    }
}
