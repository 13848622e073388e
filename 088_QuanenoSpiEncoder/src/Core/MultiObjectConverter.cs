/*
 * Returns the multi-binding's values as a new array made by ToArray. The length of 0 given to the
 * base is not checked, because VerifyValues is not called here.
 */
using System.Linq;

namespace Quaneno.SpiEncoder.Core
{
    class MultiObjectConverter : IMultiValueConverters
    {
        public MultiObjectConverter() : base(0, string.Empty)
        {

        }

        public override object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return values.ToArray();
        }
    }
}
