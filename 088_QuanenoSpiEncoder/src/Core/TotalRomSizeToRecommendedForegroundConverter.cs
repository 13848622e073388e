/*
 * Turns the total ROM size red when no OTP body from OtpManager.GetBodies has a RomSizeInByte at
 * least that large. It leaves the size black otherwise, or when the input is not a long or an
 * exception occurs.
 */
using System.Linq;
using System.Windows.Media;

namespace Quaneno.SpiEncoder.Core
{
    class TotalRomSizeToRecommendedForegroundConverter : IValueConverters
    {
        public TotalRomSizeToRecommendedForegroundConverter() : base(Brushes.Black)
        {

        }

        public override object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (VerifyValue(value) == false || value.GetType() != typeof(long))
                {
                    return DefaultValue;
                }
                var totalRomSize = (long)value;
                var bodies = Quaneno.Core.OtpManager.GetBodies(Quaneno.Core.ChipFamily.Gianna);
                // The comparer subtracts sizes so smaller bodies sort first; for example, 4096
                // against 8192 gives -4096.
                System.Array.Sort(bodies, (opt1, opt2) => opt1.RomSizeInByte - opt2.RomSizeInByte);
                // An empty body list, or one where every body is smaller than the total, gives
                // red.
                if (bodies.Any(otp => otp.RomSizeInByte >= totalRomSize) == false)
                {
                    return Brushes.Red;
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
