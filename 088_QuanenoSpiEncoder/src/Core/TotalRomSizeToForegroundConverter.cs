/*
 * Colours the total ROM size red when it is larger than the byte capacity that
 * ProjectFactory.GetSpiFlashSize returns for the selected SPIFlashSize. It stays black when the
 * size fits or when the input is not a long plus an enum.
 */
using System.Windows.Media;

namespace Quaneno.SpiEncoder.Core
{
    class TotalRomSizeToForegroundConverter : IMultiValueConverters
    {
        public TotalRomSizeToForegroundConverter() : base(2, Brushes.Black)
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
                // An enum value equal to long.MaxValue skips the capacity lookup and stays black.
                if ((long)romSize == long.MaxValue || totalRomSize <= Factory.ProjectFactory.GetSpiFlashSize(romSize, long.MaxValue))
                {
                    return DefaultValue;
                }
                return Brushes.Red;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
