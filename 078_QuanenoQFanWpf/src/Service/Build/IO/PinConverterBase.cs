/*
 * Base class for the pin converters. Each subclass turns a DataItem's pin assignments into a pin
 * mapping plus a detect pin, returning false when the assignments are not usable. All of them
 * share GetPinID to turn a ChipPin into the matching PinId.
 */
using Quaneno.QFan.Converter;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.NYEnum;
using Quaneno.QFan.Wpf.Service;
using Quaneno.Util;
using Quaneno.Tools;
using Quaneno.QFan.Wpf.Properties;

using System;
using System.Windows;

namespace Quaneno.QFan.Wpf.Service.Build.IO
{
    abstract class PinConverterBase : IPinConverter
    {

        public abstract bool Convert(DataItem item, out IPinMapping mapping, out ChipPin detect);

        public static PinId GetPinID(ChipPin Pin)
        {
            // The pin's text form must exactly match a PinId member name. Otherwise Enum.Parse
            // throws an ArgumentException rather than returning a value.
            return (PinId)Enum.Parse(typeof(PinId), Pin.ToString());
        }
    }
}
