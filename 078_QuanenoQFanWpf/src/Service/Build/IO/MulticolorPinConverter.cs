/*
 * Maps each LED to a red, green and blue pin for a multicolour build, after confirming that a
 * detect pin is assigned. For LED i it looks up the enum members named LED{i}_R, LED{i}_G and
 * LED{i}_B and requires each to be a used pin. The three pin ids are then added to the mapping in
 * red, green, blue order.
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
    class MulticolorPinConverter : PinConverterBase
    {

        public override bool Convert(DataItem item, out IPinMapping mapping, out ChipPin detect)
        {
            ColorLedPinMapping m = new ColorLedPinMapping();
            mapping = m;

            if (!item.PinManager.GetPinByUsed(LEDNO.Detect, out detect))
            {
                MessageService.Show(20, LEDNO.Detect.GetDescription());
                return false;
            }

            for (int i = 1; i <= item.PicService.LedCount; i++)
            {
                LEDNO ledR;
                // The enum name is built from the LED number, so LED 3 needs members named LED3_R,
                // LED3_G and LED3_B. A missing name or an unassigned pin fails with message 20.
                if (!Enum.TryParse<LEDNO>($"LED{i}_R", out ledR) || !item.PinManager.GetPinByUsed(ledR, out ChipPin redPin))
                {
                    MessageService.Show(20, ledR.GetDescription());
                    return false;
                }
                LEDNO ledG;
                if (!Enum.TryParse<LEDNO>($"LED{i}_G", out ledG) || !item.PinManager.GetPinByUsed(ledG, out ChipPin greenPin))
                {
                    MessageService.Show(20, ledG.GetDescription());
                    return false;
                }
                LEDNO ledB;
                if (!Enum.TryParse<LEDNO>($"LED{i}_B", out ledB) || !item.PinManager.GetPinByUsed(ledB, out ChipPin bluePin))
                {
                    MessageService.Show(20, ledB.GetDescription());
                    return false;
                }
                // Pins are added as each LED passes. On a later failure, the caller's mapping
                // already holds the earlier LEDs. Shared pins are not checked here.
                m.AddPins(GetPinID(redPin), GetPinID(greenPin), GetPinID(bluePin));
            }
            return true;
        }
    }
}
