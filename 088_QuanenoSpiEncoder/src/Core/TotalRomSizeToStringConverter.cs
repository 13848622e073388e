/*
 * Shows the total ROM size against the selected SPI flash capacity: a percentage rounded to two
 * decimals, followed by both grouped byte counts. When the size enum's value is long.MaxValue,
 * only the grouped total is shown.
 */
namespace Quaneno.SpiEncoder.Core
{
    class TotalRomSizeToStringConverter : IMultiValueConverters
    {
        public TotalRomSizeToStringConverter() : base(2, $"{0:N0}")
        {

        }

        public override object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (VerifyValues(values) == false || values[0].GetType() != typeof(long) || values[1].GetType().IsEnum == false)
                {
                    return DefaultValue;
                }
                var totalRomSize = (long)values[0];
                var romSize = (SPIFlashSize)values[1];
                if ((long)romSize == long.MaxValue)
                {
                    return $"{totalRomSize:N0}";
                }
                // Example: 1,048,576 bytes on a 4,194,304-byte flash gives exactly 25, shown as
                // "(25.00 %) 1,048,576 / 4,194,304" with en-US formatting. Midpoints round away
                // from zero.
                return $"({System.Math.Round((double)totalRomSize / Factory.ProjectFactory.GetSpiFlashSize(romSize, long.MaxValue) * 100.0, 2, System.MidpointRounding.AwayFromZero):N2} %) {totalRomSize:N0} / {Factory.ProjectFactory.GetSpiFlashSize(romSize, long.MaxValue):N0}";
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
