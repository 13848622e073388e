/*
 * Binding converter that labels an SPI flash size. It classifies the model's Size with
 * SpiFlashService.GetN25QSpiFlashType. An unknown type gives empty text, 2- and 4-megabit parts
 * give just the size, such as "4Mb", and other types give EnumUtils' text for the type followed by
 * the size in brackets.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Utils;
using Mp3Like.Model;
using Mp3Like.Service;

namespace Mp3Like.Converter
{
    public class SpiFlashConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                int romSize = (value as SpiFlashModel).Size;
                // A new service is created on each conversion.
                SpiFlashService spiFlashService = new SpiFlashService();
                SpiFlashType spiFlashType = spiFlashService.GetN25QSpiFlashType(romSize);
                switch (spiFlashType)
                {
                    case SpiFlashType.Unknow:
                        return string.Empty;
                    case SpiFlashType.Megabit2:
                    case SpiFlashType.Megabit4:
                        return string.Format("{0}Mb", romSize);
                    default:
                        return string.Format("{0} ({1}Mb)", EnumUtils.GetString(spiFlashType), romSize);
                        
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
