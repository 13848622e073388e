/*
 * Opens the LED strip sync play dialog and writes the confirmed settings into the LED strip code
 * section. It follows the same path as the single string command, with three differences. The
 * collection is capped by MaxLED 300, stored data is loaded from the project's CSVData, and the
 * pin rows go into the generator's CSV list.
 */
using Quaneno.Core;
using Quaneno.CodeDom;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Command.LED.Codegen;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.LEDStrip;
using Quaneno.QCode.Wpf.ViewModel.LEDStrip;
using Quaneno.QCode.Wpf.ViewModel.LEDStrip.SingleString;
using Quaneno.Util;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Wpf.Command
{
    class LEDStripSyncPlayCommand : SectionCommand
    {
        /// <summary>
        /// Returns false only for an NY13K chip whose high clock is not 16, 24 or 32 MHz.
        /// </summary>
        public override bool CanRun(IProject project)
        {
            if (project != null)
            {
                if (project.CurrentChip?.Family == ChipFamily.NY13K)
                {
                    var clock = project.Options.OSC.HighClock;

                    return clock == ClockMode.C_24MHz
                        || clock == ClockMode.C_32MHz
                        || clock == ClockMode.C_16MHz;
                }
            }

            return true;
        }

        public override void Run()
        {
            // Filters pins with I2C data capability down to those not already reported as
            // LED_String, walking backwards so removals do not skip entries.
            var pins = PinManager.GetPinsByCapability(IOPinUsedType.I2C_Data);
            for (int i = pins.Count - 1; i >= 0; i--)
            {
                Dictionary<string, object> pinArgs;
                if (PinManager.GetPin(pins[i], out pinArgs) == IOPinUsedType.LED_String)
                {
                    pins.RemoveAt(i);
                }
            }

            var viewModel = new SyncPlayViewModel()
            {
                Option = new GlobalSettingModel()
                {
                    SupportTimer2 = CurrentProject.CurrentChip.Bit16_Timer_Count > 2,
                    SupportTimer3 = CurrentProject.CurrentChip.Bit16_Timer_Count > 3,
                    SupportPWMA = (CurrentProject.CurrentChip.PWM_TIMER >= 1) && CurrentProject.TouchKey.Count < 1,
                    SupportPWMB = CurrentProject.CurrentChip.PWM_TIMER >= 2,
                    Timer = CurrentProject.LEDStrip.Timer,
                    Period = CurrentProject.LEDStrip.Period
                },
                SyncPlay = new SyncPlayModel()
                {
                    Collection = new PinModelCollection()
                    {
                        Pins = pins,
                        MaxLED=300
                    },
                    RGB = CurrentProject.LEDStrip.SyncPlay.RGB,
                    CODE0 = CurrentProject.LEDStrip.SyncPlay.CODE0,
                    CODE1 = CurrentProject.LEDStrip.SyncPlay.CODE1
                }
            };

            // Restores the stored rows from CSVData after the collection has its pins and MaxLED.
            viewModel.SyncPlay.Load(CurrentProject.LEDStrip.SyncPlay.CSVData);

            if (!ShowDialog<SyncPlayWindow>(viewModel))
            {
                return;
            }

            var codegen = new SyncPlayCodegen()
            {
                Timer = viewModel.Option.Timer.GetDescription(),
                Period = viewModel.Option.Period,
                RGB = viewModel.SyncPlay.RGB.ToString(),
                CODE0 = viewModel.SyncPlay.CODE0.GetDescription(),
                CODE1 = viewModel.SyncPlay.CODE1.GetDescription()
            };


            // Each row becomes a PinData of output pin and Amount, appended to CSV in row order.
            foreach (var PinOut in viewModel.SyncPlay.Collection.Items)
            {
                codegen.CSV.Add(new PinData()
                {
                    Pin = PinOut.PinOut,
                    Amount = PinOut.Amount
                });
            }

            LEDStripCodegen.ReplaceSection(codegen);
        }
    }
}
