/*
 * Formats a bit rate held as a boxed long in thousands with one decimal, so 128000 becomes
 * "128.0". A zero bit rate shows as an empty string.
 */
namespace Quaneno.SpiEncoder.Core
{
    class BitRateToDoubleStringConverter : IValueConverters
    {
        public BitRateToDoubleStringConverter() : base(string.Empty)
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
                // The unboxing cast accepts only a long. Any other boxed type throws and ends in
                // the empty default.
                var BitRate = (long)value;
                if (BitRate == 0)
                {
                    return DefaultValue;
                }
                return string.Format("{0:0.0}", BitRate / 1000.0);
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
