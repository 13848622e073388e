/*
 * Builds an LED-string pin mapping and finds the detect pin for a DataItem. The detect pin must be
 * a used pin on Port0 with a number of 8 or higher. Each LED from 1 to the picture service's LED
 * count must be a used pin from 0.0 to 0.7. LEDs that share a pin are grouped, up to the chip's
 * MaxLEDofPin per pin. Failures show message 20 for a missing or out-of-range pin and message 19
 * for an overloaded pin, then return false.
 */
using Quaneno.Core;
using Quaneno.QFan.Converter;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.NYEnum;
using Quaneno.QFan.Wpf.Service;
using Quaneno.Util;
using Quaneno.Tools;
using Quaneno.QFan.Wpf.Properties;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Quaneno.QFan.Wpf.Service.Build.IO
{
    class LedStringPinConverter : PinConverterBase
    {
        public override bool Convert(DataItem item, out IPinMapping mapping, out ChipPin detect)
        {
            var m = new LedStringPinMapping();
            // mapping is assigned before validation, so on failure the caller still receives the
            // mapping object, possibly partly built or empty.
            mapping = m;

            if (!item.PinManager.GetPinByUsed(LEDNO.Detect, out detect))
            {
                MessageService.Show(20, LEDNO.Detect.GetDescription());
                return false;
            }

            if (!item.PinManager.GetPinByUsed(LEDNO.Detect, out detect)
                || detect.Port != MicronPort.Port0|| detect.Feet < 8)
            {
                MessageService.Show(20, LEDNO.Detect.GetDescription());
                return false;
            }

            Dictionary<ChipPin, List<int>> pins = new Dictionary<ChipPin, List<int>>();
            // LED numbers start at 1 and are cast straight to LEDNO, so LED i is looked up as the
            // enum value i.
            for (int i = 1; i <= item.PicService.LedCount; i++)
            {
                var key = (LEDNO)i;
                // port 0 from 0.0 to 0.7
                if (!item.PinManager.GetPinByUsed(key, out ChipPin value)
                    || value.Port != MicronPort.Port0 || value.Feet > 7)
                {
                    MessageService.Show(20, key.GetDescription());
                    return false;
                }

                if (pins.ContainsKey(value))
                    pins[value].Add(i);
                else
                    pins[value] = new List<int>() { i };
                // The limit is checked right after each addition. With MaxLEDofPin 2 and LEDs 1, 2
                // and 3 all on pin 0.2, adding LED 3 makes the count 3 and fails.
                if (pins[value].Count > item.Chip.MaxLEDofPin)
                {
                    MessageService.Show(19, value.ToString());
                    return false;
                }
            }

            // Pins are added to the mapping only after every LED has passed. Each pin is added
            // with its LED numbers in ascending order.
            foreach (var pin in pins)
                m.Add(GetPinID(pin.Key), pin.Value);

            return true;
        }
    }
}
