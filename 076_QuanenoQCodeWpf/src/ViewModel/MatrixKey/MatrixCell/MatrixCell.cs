/*
 * Builds view models for the header cells of a key matrix grid: an information corner cell, plain
 * text cells, and pin header cells whose label, validity colour and tooltip follow the assigned
 * pin.
 */
using GalaSoft.MvvmLight;
using Quaneno.Core;
using Quaneno.QCode.Core;
using System.Windows.Media;

namespace Quaneno.QCode.Wpf.ViewModel.MatrixKey.MatrixCell
{
    class MatrixInfoCell : MatrixCellBase
    {
        public MatrixInfoCell()
        {
            // Spans two cells in each direction plus one unit, starting with a 0 X 0 placeholder
            // text.
            Width = 2 * CellWidth + 1;
            Height = 2 * CellHeigh + 1;
            Text = "Matrix\n0 X 0";
        }
    }

    class MatrixNoHeaderCell : MatrixCellBase
    {
        public MatrixNoHeaderCell(string text)
        {
            Text = text;
        }
    }

    /// <summary>
    /// 矩陣Pin
    /// </summary>
    public class MatrixPinHeaderCell : MatrixCellBase
    {
        private IoPin _pin;

        public MatrixPinHeaderCell(IoPin pin)
        {
            Pin = pin;
        }

        public IoPin Pin
        {
            get => _pin;
            set
            {
                if (_pin != value)
                {
                    _pin = value;
                    // Label from the pin's port: P08, P10, P12 and P14 give "P0.<feet>", P09, P11,
                    // P13 and P15 give "P1.<feet>", so P10 with feet 3 shows "P0.3"; other ports
                    // use the pin's ToString("F"), and null gives an empty label.
                    Text = _pin is null ? string.Empty : _pin.Port switch
                    {
                        MicronPort.P08 or MicronPort.P10 or MicronPort.P12 or MicronPort.P14
                            => string.Format("P0.{0}", _pin.Feet),
                        MicronPort.P09 or MicronPort.P11 or MicronPort.P13 or MicronPort.P15
                            => string.Format("P1.{0}", _pin.Feet),
                        _ => _pin?.ToString("F"),
                    };
                }
            }
        }

        private bool _Valid = true;
        public bool Valid
        {
            get
            {
                // Blank text always reads as invalid, whatever _Valid holds; the setter compares
                // against the stored flag only.
                if (string.IsNullOrWhiteSpace(Text)) { return false; }
                return _Valid;
            }
            set
            {
                if (_Valid != value)
                {
                    _Valid = value;
                    RaisePropertyChanged(nameof(Valid));
                    // Invalid headers are drawn in Tomato and valid ones in White; Tooltip is
                    // raised because it depends on Valid.
                    Foreground = value ? Brushes.White : Brushes.Tomato;
                    RaisePropertyChanged(nameof(Tooltip));
                }
            }
        }

        private string _text = string.Empty;
        public override string Text
        {
            get => _text;
            set
            {
                if (_text != value)
                {
                    _text = value;
                    RaisePropertyChanged(nameof(Text));
                    // Tooltip is raised with Text because blank text changes both validity and the
                    // message shown.
                    RaisePropertyChanged(nameof(Tooltip));
                }
            }
        }

        /// <summary>
        /// Blank text shows message 28, a valid header shows no tooltip, and an invalid one shows
        /// message 83.
        /// </summary>
        public string Tooltip
        {
            get => string.IsNullOrWhiteSpace(Text)                  ? MessageService.GetMessage(28)
                 : Valid                                            ? null
                 : MessageService.GetMessage(83);
        }
    }
}
