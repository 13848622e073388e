/*
 * Maps the bound action mode to a DataGrid selection mode, returning Single when the base check
 * fails or the value is not an enum.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core {
    /// <summary>
    /// Keyboard mode allows one selection; every other mode allows extended selection.
    /// </summary>
    class SelectionModeConverter : IValueConverters {
        public SelectionModeConverter()
            : base(DataGridSelectionMode.Single) {
        }
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // The enum check runs before the cast, so a string or number from the binding yields
            // Single instead of throwing.
            if (!VerifyValue(value) || !value.GetType().IsEnum) {
                return DefaultValue;
            }
            return (((ActionModeType) value) == ActionModeType.Keyboard ? DataGridSelectionMode.Single : DataGridSelectionMode.Extended);
        }
    }
}
