/*
 * Edits the NX1 Action timing and picks which PWM-capable pins use hardware PWM, then regenerates
 * the Action section. It also rewrites the Action option statements through the shared static
 * ReplaceSection, which NX1EFActionCommand reuses. The dialog is seeded from the project's Action
 * settings and the chip's timer and PWM capabilities. Each PWM pin is listed with a
 * port-and-number label and is pre-checked if the project already uses it for hardware PWM.
 */
using Quaneno.QCode.Wpf.ViewModel.ActionOption;
using Quaneno.QCode.Wpf.View.ActionOption;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Core;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Refactor;
using Quaneno.Util;
using Quaneno.QCode.Wpf.Command.ActionOption;
using Quaneno.QCode.Wpf.Command.PWMIO;
using Quaneno.QCode.Wpf.View.PWMIO;
using Quaneno.QCode.Wpf.ViewModel.PWMIO;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.ViewModel.QIOTable.NX1;
using System.Linq;

namespace Quaneno.QCode.Wpf.Command
{
    internal class NX1ActionCommand : SectionCommand
    {
        public override void Run()
        {
            var model = new NX1ActionViewModel()
            {
                SupportTimer2 = CurrentProject.CurrentChip.Bit16_Timer_Count > 2,
                SupportPWMA = CurrentProject.CurrentChip.PWM_TIMER >= 1 && CurrentProject.TouchKey.Keys.Count < 1,
                SupportPWMB = CurrentProject.CurrentChip.PWM_TIMER >= 2,
                Support_0_0625ms = !CurrentProject.CurrentChip.Support_0_25ms,
                TimeBase = CurrentProject.Action.TimeBase,
                Timer = CurrentProject.Action.Timer,
                FrameRate = CurrentProject.Action.FrameRate,
                HW_PWM_FrameRate = CurrentProject.Action.PWM_FrameRate
            };
            var pins = PinManager.GetPinsByCapability(IOPinUsedType.PWM);
            if (pins.Count > 0)
            {
                // Labels count up from A.1. The first REG_P1D pin switches the prefix to B and
                // restarts at 1, and the port != "B" check makes that reset happen only once. For
                // example, two earlier pins and then two REG_P1D pins give A.1, A.2, B.1, B.2. Any
                // later pin keeps the B prefix.
                string port = "A";
                int feet = 1;
                foreach (var pin in pins)
                {
                    if (pin.Port == Quaneno.Core.MicronPort.REG_P1D && port != "B")
                    {
                        port = "B";
                        feet = 1;
                    }
                    model.AddPin(pin, $"{port}.{feet}", CurrentProject.Action.HW_PWMIO.Contains(pin));
                    feet++;
                }
            }

            if (ShowDialog<NX1ActionWindow>(model, true))
            {
                var section = new ActionCodegen_NX1
                {
                    FrameRate = model.FrameRate.ToString(),
                    TimeBase = model.TimeBase.GetDescription(),
                    Timer = model.Timer.GetDescription(),
                    PWM_FrameRate = model.HW_PWM_FrameRate
                };
                // Only pins left checked in the dialog go into the generated section.
                foreach (var p in model.PinCollection)
                {
                    if (p.Checked)
                        section.PwmPins.Add(p.Pin);
                }
                ReplaceSection(section.Generate());
            }
        }


        /// <summary>
        /// Writes the section and the option statements from a new ActionCodegen. Their order
        /// depends on which block is lower. If no Option section is found, neither is written.
        /// </summary>
        public static void ReplaceSection(CodeSection section)
        {
            if (RefactoringService.FindSection("Option", out var option))
            {
                // If Option starts below the existing section, the option statements are written
                // first and then the section. Otherwise, including when the section does not exist
                // yet, the section is written first.
                if (RefactoringService.FindSection(section.Name, out var currentSection) && option.StartLocation.Line > currentSection.StartLocation.Line)
                {
                    LayoutManager.ReplaceOptionStatements(new ActionCodegen().CodeGen());
                    LayoutManager.ReplaceSection(section);
                    return;
                }
                LayoutManager.ReplaceSection(section);
                LayoutManager.ReplaceOptionStatements(new ActionCodegen().CodeGen());
            }
        }
    }
}
