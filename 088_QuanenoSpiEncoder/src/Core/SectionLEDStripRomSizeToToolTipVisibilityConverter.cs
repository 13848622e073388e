/*
 * Decides tooltip visibility from three bound values: an int passed to
 * SectionAlignmentToToolTipVisibilityConverter, an int alignment and a long padding. The tooltip
 * shows when that converter returns Visible, or when both alignment and padding are non-zero.
 * Otherwise, or on wrong types or an exception, it stays collapsed.
 */
using System.Windows;

namespace Quaneno.SpiEncoder.Core
{
    class SectionLEDStripRomSizeToToolTipVisibilityConverter : IMultiValueConverters
    {
        public SectionLEDStripRomSizeToToolTipVisibilityConverter() : base(3, Visibility.Collapsed)
        {

        }

        protected SectionAlignmentToToolTipVisibilityConverter Converter { get; } = new SectionAlignmentToToolTipVisibilityConverter();

        public override object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // The types must match exactly, so a boxed int in the third slot fails the long
                // check and yields Collapsed.
                if (VerifyValues(values) == false || values[0].GetType() != typeof(int) || values[1].GetType() != typeof(int) || values[2].GetType() != typeof(long))
                {
                    return DefaultValue;
                }
                if (Converter.Convert(values[0], targetType, parameter, culture).Equals(Visibility.Visible))
                {
                    return Visibility.Visible;
                }
                var alignment = (int)values[1];
                var padding = (long)values[2];
                if (alignment != 0 && padding != 0)
                {
                    return Visibility.Visible;
                }
                return DefaultValue;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
