/*
 * Opens the LED strip scrolling text dialog and writes the confirmed settings into the LED strip
 * code section. Run first narrows the candidate output pins. It then seeds the view model with the
 * chip's timer and PWM capabilities and the stored scrolling text settings, and initializes the
 * pin matrix from the stored size and pins. After confirmation it converts the values to text for
 * ScrollingTextCodegen.
 */
using Quaneno.Core;
using Quaneno.CodeDom;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Command.LED.Codegen;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.LEDStrip;
using Quaneno.QCode.Wpf.ViewModel.LEDStrip;
using Quaneno.Util;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Wpf.Command
{
    class LEDStripScrollingTextCommand : SectionCommand
    {
        /// <summary>
        /// Only NY13K chips are restricted, and they need a high clock of 16, 24 or 32 MHz. A null
        /// project, a null chip or any other family returns true.
        /// </summary>
        public override bool CanRun(IProject project)
        {
            if (project == null) return true;
            if (project.CurrentChip?.Family != ChipFamily.NY13K) return true;

            var clock = project.Options.OSC.HighClock;

            return clock == ClockMode.C_24MHz
                || clock == ClockMode.C_32MHz
                || clock == ClockMode.C_16MHz;
        }

        public override void Run()
        {
            // Starts from pins with I2C data capability and drops any that GetPin reports as used
            // for LED_String. Walking backwards keeps RemoveAt from shifting entries that are not
            // yet checked: removing index 2 of three leaves indices 0 and 1 in place.
            var pins = PinManager.GetPinsByCapability(IOPinUsedType.I2C_Data);
            for (int i = pins.Count - 1; i >= 0; i--)
            {
                Dictionary<string, object> pinArgs;
                if (PinManager.GetPin(pins[i], out pinArgs) == IOPinUsedType.LED_String)
                {
                    pins.RemoveAt(i);
                }
            }

            var viewModel = new ScrollingTextViewModel()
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
                ScrollingText = new ScrollingTextModel()
                {
                    Matrix = new MatrixViewModel()
                    {
                        Pins = pins,
                        Max=CurrentProject.CurrentChip.Property.LEDStrip.ScrollingText.Max
                    },
                    RGB = CurrentProject.LEDStrip.ScrollingText.RGB,
                    CODE0 = CurrentProject.LEDStrip.ScrollingText.CODE0,
                    CODE1 = CurrentProject.LEDStrip.ScrollingText.CODE1,
                    UnitType=CurrentProject.LEDStrip.ScrollingText.UnitType,
                    Unit=CurrentProject.LEDStrip.ScrollingText.Unit,
                    Rotate=CurrentProject.LEDStrip.ScrollingText.Rotate
                }
            };

            // Called after the initializer, when the matrix already holds the filtered pins and
            // the chip's Max, to apply the stored width, height and pin choices.
            viewModel.ScrollingText.Matrix.Initialize(CurrentProject.LEDStrip.ScrollingText.Width, CurrentProject.LEDStrip.ScrollingText.Height,CurrentProject.LEDStrip.ScrollingText.Pins);

            if (!ShowDialog<ScrollingTextWindow>(viewModel))
            {
                return;
            }


            // Enum values become their descriptions. RGB and UnitType go through string.Format,
            // which yields their ToString text.
            var codegen = new ScrollingTextCodegen()
            {
                Timer = viewModel.Option.Timer.GetDescription(),
                Period = viewModel.Option.Period,
                RGB = string.Format("{0}", viewModel.ScrollingText.RGB),
                CODE0 = viewModel.ScrollingText.CODE0.GetDescription(),
                CODE1 = viewModel.ScrollingText.CODE1.GetDescription(),
                Unit = viewModel.ScrollingText.Unit.GetDescription(),
                UnitType=string.Format("{0}", viewModel.ScrollingText.UnitType),
                Width = viewModel.ScrollingText.Width,
                Heigh = viewModel.ScrollingText.Height,
                Rotate = viewModel.ScrollingText.Rotate,
            };


            // Pins are appended in the matrix's item order.
            foreach (var PinOut in viewModel.ScrollingText.Matrix.Items)
            {
                codegen.Pins.Add(PinOut.Pin);
            }

            // Replaces the LED strip section with the output of this generator.
            LEDStripCodegen.ReplaceSection(codegen);
        }
    }
}
