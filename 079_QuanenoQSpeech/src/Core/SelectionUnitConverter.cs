/*
 * Maps the bound action mode to a DataGrid selection unit, returning Cell when the base check
 * fails or the value is not an enum.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core {
    /// <summary>
    /// Keyboard mode selects cells; every other mode selects full rows.
    /// </summary>
    class SelectionUnitConverter : IValueConverters {
        public SelectionUnitConverter()
            : base(DataGridSelectionUnit.Cell) {
        }
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // The enum check runs before the cast, so a string or number from the binding yields
            // Cell instead of throwing.
            if (!VerifyValue(value) || !value.GetType().IsEnum) {
                return DefaultValue;
            }
            return (((ActionModeType) value) == ActionModeType.Keyboard ? DataGridSelectionUnit.Cell : DataGridSelectionUnit.FullRow);
        }
    }
}
