/*
 * Formats a bandwidth held as a boxed long in thousands with one decimal, so 44100 becomes "44.1"
 * and 8000 becomes "8.0". Zero shows as an empty string.
 */
namespace Quaneno.SpiEncoder.Core
{
    class BandwidthToDoubleStringConverter : IValueConverters
    {
        public BandwidthToDoubleStringConverter() : base(string.Empty)
        {

        }

        public override object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (VerifyValue(value) == false)
            {
                return DefaultValue;
            }
            try
            {
                // Only a boxed long unboxes here. An int or any other type throws, and the catch
                // shows the empty default.
                var bandwidth = (long)value;
                if (bandwidth == 0)
                {
                    return DefaultValue;
                }
                return string.Format("{0:0.0}", bandwidth / 1000.0);
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
