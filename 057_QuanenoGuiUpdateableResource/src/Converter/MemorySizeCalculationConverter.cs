/*
 * Formats a byte count from a multi-binding of size, chip model and flag. When the flag is true
 * and the chip's UdrSize is known, it adds the size's share of UdrSize. Any error falls back to
 * the plain byte count.
 */
using Quaneno.Gui.UpdateableResource.Model;
using System;
using System.Windows.Data;

namespace Quaneno.Gui.UpdateableResource.Converter
{
    internal class MemorySizeCalculationConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                long size = (long)values[0];
                ChipModel chipModel = values[1] as ChipModel;
                bool isUdr = (bool)values[2];

                double percentage;

                // Short-circuit evaluation means the chip model is not touched when the flag is
                // false.
                if (!isUdr ||
                    (int)chipModel.IcBody == -1 ||
                    chipModel.UdrSize == null ||
                    chipModel.UdrSize == long.MaxValue)
                    return $"{size:N0} bytes";
                else
                    percentage = System.Math.Round(size / (double)chipModel.UdrSize, 3);

                // E.g. 1536 of 4096 rounds to 0.375 and shows "37.5% ( 1,536 / 4,096 bytes )".
                return $"{percentage:0.0%} ( {size:N0} / {chipModel.UdrSize:N0} bytes )";
            }
            catch (Exception)
            {
                return $"{values[0]:N0} bytes";
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
