/*
 * Opens the LED strip single string dialog and writes the confirmed settings into the LED strip
 * code section. The candidate pins are filtered first. The view model then gets the chip's timer
 * and PWM capabilities plus the stored single string settings, and Load restores the stored pin
 * list. On confirmation the values go to SingleStringCodegen, with one pin entry per collection
 * item.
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
    class LEDStripSingleStringCommand : SectionCommand
    {
        /// <summary>
        /// Only an NY13K chip is checked, and it passes only with a 16, 24 or 32 MHz high clock.
        /// Everything else, including a null project or chip, returns true.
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
            // Keeps pins with I2C data capability, minus those GetPin reports as LED_String.
            // Iterating from the end means RemoveAt never shifts an index that is still to be
            // visited.
            var pins = PinManager.GetPinsByCapability(IOPinUsedType.I2C_Data);
            for (int i = pins.Count - 1; i >= 0; i--)
            {
                Dictionary<string, object> pinArgs;
                if (PinManager.GetPin(pins[i], out pinArgs) == IOPinUsedType.LED_String)
                {
                    pins.RemoveAt(i);
                }
            }

            var viewModel = new SingleStringViewModel()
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
                SingleString = new SingleStringModel()
                {
                    Collection = new PinModelCollection()
                    {
                        Pins = pins
                    },
                    RGB = CurrentProject.LEDStrip.SingleString.RGB,
                    CODE0 = CurrentProject.LEDStrip.SingleString.CODE0,
                    CODE1 = CurrentProject.LEDStrip.SingleString.CODE1
                }
            };

            // Called once the collection holds the filtered candidate pins, to restore the stored
            // pin selection.
            viewModel.SingleString.Load(CurrentProject.LEDStrip.SingleString.Pins);

            if (!ShowDialog<SingleStringWindow>(viewModel))
            {
                return;
            }

            // Timer and the two code values are sent as descriptions, and RGB as its formatted
            // text.
            var codegen = new SingleStringCodegen()
            {
                Timer = viewModel.Option.Timer.GetDescription(),
                Period = viewModel.Option.Period,
                RGB = string.Format("{0}", viewModel.SingleString.RGB),
                CODE0 = viewModel.SingleString.CODE0.GetDescription(),
                CODE1 = viewModel.SingleString.CODE1.GetDescription()
            };


            // Each collection row becomes one PinData that pairs its output pin with its Amount,
            // kept in row order.
            foreach (var PinOut in viewModel.SingleString.Collection.Items)
            {
                codegen.Pins.Add(new PinData()
                {
                    Pin = PinOut.PinOut,
                    Amount = PinOut.Amount
                });
            }

            LEDStripCodegen.ReplaceSection(codegen);
        }
    }
}
