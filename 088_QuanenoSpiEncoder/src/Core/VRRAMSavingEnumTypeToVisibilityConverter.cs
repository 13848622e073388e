/*
 * Shows an element only when the bound enum is UserDefinedSectionTypes.CVR. Any other section
 * type, a non-enum value or a value VerifyValue rejects leaves it Hidden rather than Collapsed, so
 * it still takes up layout space.
 */
using System.Windows;

namespace Quaneno.SpiEncoder.Core
{
    class VRRAMSavingEnumTypeToVisibilityConverter : IValueConverters
    {
        public VRRAMSavingEnumTypeToVisibilityConverter() : base(Visibility.Hidden)
        {

        }
        public override object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (VerifyValue(value) == false || value is null || value.GetType().IsEnum == false)
            {
                return DefaultValue;
            }
            var section_type = (UserDefinedSectionTypes)value;
            if (section_type != UserDefinedSectionTypes.CVR)
            {
                return DefaultValue;
            }

            return Visibility.Visible;
        }
    }
}
