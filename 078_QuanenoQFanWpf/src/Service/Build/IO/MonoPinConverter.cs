/*
 * Maps each LED from 1 to the LED count to its own pin for a single-colour build, after confirming
 * that a detect pin is assigned. The order of the pin list follows the LED numbers, and no two
 * LEDs may share a pin.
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
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QFan.Wpf.Service.Build.IO
{
    class MonoPinConverter : PinConverterBase
    {
        public override bool Convert(DataItem item, out IPinMapping mapping, out ChipPin detect)
        {
            // mapping stays null on every failure path and is created only once all LEDs pass.
            mapping = null;
            if (!item.PinManager.GetPinByUsed(LEDNO.Detect, out detect))
            {
                MessageService.Show(20, LEDNO.Detect.GetDescription());
                return false;
            }

            var pinIDs = new List<PinId>();
            for (int i = 1; i <= item.PicService.LedCount; i++)
            {
                var v = (LEDNO)i;
                if (!item.PinManager.GetPinByUsed(v, out ChipPin pin))
                {
                    MessageService.Show(20, v.GetDescription());
                    return false;
                }

                var id = GetPinID(pin);
                // Two LEDs on the same pin fail with message 19, which names the duplicate pin id.
                // Unlike the string converters, no port or pin-number range is enforced here.
                if (pinIDs.Contains(id))
                {
                    MessageService.Show(19, id.ToString());
                    return false;
                }
                pinIDs.Add(id);
            }

            mapping = new MonoPinMapping(pinIDs);
            return true;
        }
    }
}
