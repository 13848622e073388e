/*
 * Gives the display text of a combo-box item: either the item's own ToString() or the named
 * property read through reflection. values[0] is the item and values[1] is the property name.
 */
using System;
using System.Globalization;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// Display Converter
    /// </summary>
    internal class ComboBoxDisplayConverter : IMultiValueConverters
    {
        #region Constructor
        
        public ComboBoxDisplayConverter() : base(2, string.Empty) { }

        #endregion

        #region Implementation of IMultiValueConverters
        
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values))
                    return DefaultValue;

                string name = values[1] as string;
                // An unknown property name makes GetProperty return null, and the null-conditional
                // then returns null, not DefaultValue. A property whose value is null throws on
                // ToString, and the catch gives DefaultValue.
                return string.IsNullOrEmpty(name) ? values[0].ToString() :
                    values[0].GetType().GetProperty(name)?.GetValue(values[0], null).ToString();
            }
            catch
            {
                return DefaultValue;
            }
        }
        #endregion
    }
}
