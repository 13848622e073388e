/*
 * Reports true when the bound value's string form equals the GetDescription text of one of six
 * ChipFamily members. Those members are Magic3, Magic4, Magic6, Magic7, Magic8 and
 * EspressoGeneric; any other value gives false.
 */
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Q_Writer.ValueConverter
{
    public class ChipFamilyToExpandedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string chipFamilyString = value?.ToString();
            // The list is rebuilt on every call, and List.Contains compares the strings ordinally
            // and case-sensitively.
            List<string> expandedFamilyString = new List<string>
            {
                ChipFamily.Magic3.GetDescription(),
                ChipFamily.Magic4.GetDescription(),
                ChipFamily.Magic6.GetDescription(),
                ChipFamily.Magic7.GetDescription(),
                ChipFamily.Magic8.GetDescription(),
                ChipFamily.EspressoGeneric.GetDescription()
            };
            if (expandedFamilyString.Contains(chipFamilyString)) { return true; }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
