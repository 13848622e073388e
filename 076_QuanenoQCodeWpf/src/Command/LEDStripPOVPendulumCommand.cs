/*
 * Configures the LED strip POV pendulum output in a dialog and regenerates its code section.
 * CanRun limits NX3 chips to certain high clock settings. Run offers the pins that can drive
 * single LEDs and are not already in that use, sets up the timer and PWM choices from the chip's
 * capabilities, and loads the saved CSV data. On confirm, it builds a POVPendulumCodegen from the
 * dialog values and hands it to LEDStripCodegen.ReplaceSection.
 */
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.ViewModel.LEDStrip;
using System;
using Quaneno.QCode.Wpf.View.LEDStrip;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.Command.LED.Codegen;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.CodeDom.QCode;




using Quaneno.QCode.Refactor;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Wpf.ViewModel.LEDStrip.SingleString;

namespace Quaneno.QCode.Wpf.Command
{
    internal class LEDStripPOVPendulumCommand : SectionCommand
    {
        public override bool CanRun(IProject project)
        {
            // On NX3 the command runs only with a 16, 24 or 32 MHz high clock. A null project, or
            // any other chip family, is always allowed.
            if (project != null && project.CurrentChip?.Family == Quaneno.Core.ChipFamily.NX3)
                return project.Options.OSC.HighClock == ClockMode.C_16MHz ||
                    project.Options.OSC.HighClock == ClockMode.C_24MHz || project.Options.OSC.HighClock == ClockMode.C_32MHz;
            return true;
        }
        public override void Run()
        {
            var pins = PinManager.GetPinsByCapability(IOPinUsedType.LEDSingle);
            // Walking backwards keeps the indexes still to be visited valid after RemoveAt. Pins
            // already assigned as LEDSingle are dropped from the candidate list.
            for (int i = pins.Count - 1; i >= 0; i--)
            {
                if (PinManager.GetPin(pins[i], out var modes) == IOPinUsedType.LEDSingle)
                {
                    pins.RemoveAt(i);
                }
            }
            var model = new POVPendulumViewModel
            {
                Option = new GlobalSettingModel
                {
                    SupportTimer2 = CurrentProject.CurrentChip.Bit16_Timer_Count > 2,
                    SupportTimer3 = CurrentProject.CurrentChip.Bit16_Timer_Count > 3,
                    SupportPWMA = CurrentProject.CurrentChip.PWM_TIMER >= 1 && CurrentProject.TouchKey.Count < 1,
                    SupportPWMB = CurrentProject.CurrentChip.PWM_TIMER >= 2,

                    Timer = CurrentProject.LEDStrip.Timer,
                    Period = CurrentProject.LEDStrip.Period
                },
                POVPendulum = new POVPendulumModel
                {
                    Collection = new PinModelCollection { Pins = pins, MaxLED = 300 },
                    RGB = CurrentProject.LEDStrip.POVPendulum.RGB,
                    CODE0 = CurrentProject.LEDStrip.POVPendulum.CODE0,
                    CODE1 = CurrentProject.LEDStrip.POVPendulum.CODE1,
                    Resolution = CurrentProject.LEDStrip.POVPendulum.Resolution,
                    Polarity = CurrentProject.LEDStrip.POVPendulum.Polarity,
                    Sequence = CurrentProject.LEDStrip.POVPendulum.Sequence,
                    LED = CurrentProject.LEDStrip.POVPendulum.Amount
                }
            };
            // The saved CSV data is loaded only after the pin collection and LED count are set on
            // the model.
            model.POVPendulum.Load(CurrentProject.LEDStrip.POVPendulum.CSVData);
            if (!ShowDialog<POVPendulumWindow>(model, true))
                return;

            // Enum choices are passed to the codegen as their description text, and RGB as its
            // string form.
            var codegen = new POVPendulumCodegen()
            {
                Timer = model.Option.Timer.GetDescription(),
                Period = model.Option.Period,
                RGB = $"{model.POVPendulum.RGB}",
                CODE0 = model.POVPendulum.CODE0.GetDescription(),
                CODE1 = model.POVPendulum.CODE1.GetDescription(),
                Resolution = model.POVPendulum.Resolution,
                Polarity = model.POVPendulum.Polarity,
                Sequence = model.POVPendulum.Sequence,
                Amount = model.POVPendulum.LED
            };
            // Only each item's output pin goes into the codegen CSV list.
            foreach (var item in model.POVPendulum.Collection.Items)
            {
                codegen.CSV.Add(new PinData { Pin = item.PinOut });
            }

            LEDStripCodegen.ReplaceSection(codegen);
        }


    }
}
