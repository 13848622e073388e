/*
 * Models one LED string output: a label, an output pin, an LED amount, and a background colour
 * that shows whether the entry is valid. Setting PinOut asks the owning PinModelCollection to
 * recheck all items for duplicate pins. That check sets Valid, which changes the colour and raises
 * PinOut so that WPF queries the IDataErrorInfo indexer again.
 */
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;

namespace Quaneno.QCode.Wpf.ViewModel.LEDStrip.SingleString
{
    class PinModel : ViewModelBase, IDataErrorInfo
    {
        public PinModel(PinModelCollection owner)
        {
            Owner = owner;
        }
        private PinModelCollection Owner { get; }
        public string Text { get; set; }
        public IList<IoPin> Pins { get; set; }
        public IoPin PinOut
        {
            get { return _PinOut; }
            set
            {
                // Only pins contained in Pins are accepted, so Pins must be assigned before
                // PinOut. Other values are ignored without notice.
                if (_PinOut != value && Pins.Contains(value))
                {
                    _PinOut = value;
                    RaisePropertyChanged(nameof(PinOut));
                    Owner.CheckValid();
                }
            }
        }
        /// <summary>
        /// Starts as IoPin.NULL rather than null, because the collection's duplicate check calls
        /// PinOut.Equals directly.
        /// </summary>
        private IoPin _PinOut = IoPin.NULL;

        public int MaxAmount { get; set; } = 1599;
        public int Amount
        {
            get { return _Amount; }
            set
            {
                // Values outside 1..MaxAmount are ignored without notice. With MaxAmount 1599,
                // both 0 and 1600 leave Amount unchanged.
                if (_Amount!= value && value > 0 && value <= MaxAmount)
                {
                    _Amount = value;
                    RaisePropertyChanged(nameof(Amount));
                }
            }
        }
        private int _Amount = 100;

        public Color Background
        {
            get { return _Background; }
            set
            {
                if (_Background != value)
                {
                    _Background = value;
                    RaisePropertyChanged(nameof(Background));
                }
            }
        }
        private Color _Background = Colors.LightBlue;

        public bool Valid { get { return _Valid; }
            set
            {
                if (_Valid != value)
                {
                    _Valid = value;
                    // Raising PinOut makes WPF run validation again on that binding.
                    RaisePropertyChanged(nameof(PinOut));
                    this.Background = value ? Colors.LightBlue : Colors.Salmon;
                }
            }
        }
        private bool _Valid = true;

        //IDataErrorInfo
        public string Error => MessageService.GetMessage(77, PinOut.ToString());
        public string this[string columnName]
        {
            get
            {
                if (columnName == nameof(PinOut))
                {
                    // Only PinOut reports an error, and only while Valid is false.
                    if (!Valid) return this.Error;
                }
                return string.Empty;
            }
        }
    }

}
