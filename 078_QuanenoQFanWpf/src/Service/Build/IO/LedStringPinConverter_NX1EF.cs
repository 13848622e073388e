/*
 * Builds an LED-string pin mapping under fixed wiring rules. The detect pin is always pin 15 of
 * Port0 and is never read from the pin manager. Each LED from 1 to the LED count must be a used
 * pin from 0.4 to 0.7. As in the general string converter, LEDs are grouped by pin, capped at the
 * chip's MaxLEDofPin, and failures show message 20 or 19 and return false.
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
using System.Windows;

namespace Quaneno.QFan.Wpf.Service.Build.IO
{
    class LedStringPinConverter_NX1EF : PinConverterBase
    {
        public override bool Convert(DataItem item, out IPinMapping mapping, out ChipPin detect)
        {
            var m = new LedStringPinMapping();
            mapping = m;

            // detect is fixed to pin 15 of Port0 and set before any check, so it is set even when
            // the method returns false.
            detect = new ChipPin(MicronPort.Port0,15);
            Dictionary<ChipPin, List<int>> pins = new Dictionary<ChipPin, List<int>>();
            for (int i = 1; i <= item.PicService.LedCount; i++)
            {
                var key = (LEDNO)i;
                // Only four pins, 0.4 to 0.7, are accepted. An LED assigned to 0.3 or to any other
                // port fails with message 20.
                if (!item.PinManager.GetPinByUsed(key, out ChipPin value) 
                    || value.Port != MicronPort.Port0 || value.Feet < 4 || value.Feet > 7)
                {
                    MessageService.Show(20, key.GetDescription());
                    return false;
                }

                if (pins.ContainsKey(value))
                    pins[value].Add(i);
                else
                    pins[value] = new List<int>() { i };
                if (pins[value].Count > item.Chip.MaxLEDofPin)
                {
                    MessageService.Show(19, value.ToString());
                    return false;
                }
            }

            foreach (var pin in pins)
                m.Add(GetPinID(pin.Key), pin.Value);

            return true;
        }
    }
}
