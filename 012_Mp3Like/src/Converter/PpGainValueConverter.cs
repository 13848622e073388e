/*
 * Multi-binding converter that turns a chip family and a gain step into display text. values[0] is
 * parsed by name into NyChipFamily and values[1] is converted to an int. Listed steps map to a
 * percentage; for Nx1A, ("Nx1A", 9) gives "9 (83%)". Any other step or family shows the raw
 * value's text.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Quaneno.Mp3Like.Core.Enums;

namespace Mp3Like.Converter
{
    public class PpGainValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                NyChipFamily nyChipFamily = (NyChipFamily)Enum.Parse(typeof(NyChipFamily), values[0].ToString());

                object value = values[1];
                int number = System.Convert.ToInt32(value);
                switch (nyChipFamily)
                {
                    case NyChipFamily.Ny7A:
                        switch (number)
                        {
                            case 1: return "50%";
                            case 2: return "66%";
                            case 3: return "83%";
                            case 4: return "100%";
                            // Steps outside 1–4 fall back to the incoming value's own text, not to
                            // the parsed number.
                            default: return value.ToString();
                        }
                    case NyChipFamily.Nx1A:
                        switch (number)
                        {
                            case 1: return "1 (40%)";
                            case 3: return "3 (50%)";
                            case 6: return "6 (66%)";
                            case 9: return "9 (83%)";
                            case 12: return "12 (100%)";
                            case 16: return "16 (130%)";
                            default: return value.ToString();
                        }
                    default: return value.ToString();
                }
            }
            catch(Exception ex)
            {
                var Message= ex.Message;
                return string.Empty;
            }
            
        }

        /// <summary>
        /// Only one-way bindings are supported; converting back throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
