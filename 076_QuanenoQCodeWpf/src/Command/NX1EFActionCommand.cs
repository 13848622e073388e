/*
 * Runs the same PWM pin and Action section flow as NX1ActionCommand, using the EF dialog and view
 * model. This dialog also offers Timer3 and has no 0.0625 ms time base setting. The result is
 * written through NX1ActionCommand.ReplaceSection, so the ordering against the Option section and
 * the no-Option case behave the same.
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

namespace Quaneno.QCode.Wpf.Command
{
    internal class NX1EFActionCommand : SectionCommand
    {
        public override void Run()
        {
            var model = new NX1EFActionViewModel()
            {
                SupportTimer2 = CurrentProject.CurrentChip.Bit16_Timer_Count > 2,
                SupportTimer3 = CurrentProject.CurrentChip.Bit16_Timer_Count > 3,
                SupportPWMA = CurrentProject.CurrentChip.PWM_TIMER >= 1 && CurrentProject.TouchKey.Keys.Count < 1,
                SupportPWMB = CurrentProject.CurrentChip.PWM_TIMER >= 2,
                TimeBase = CurrentProject.Action.TimeBase,
                Timer = CurrentProject.Action.Timer,
                FrameRate = CurrentProject.Action.FrameRate,
                HW_PWM_FrameRate = CurrentProject.Action.PWM_FrameRate
            };
            var pins = PinManager.GetPinsByCapability(IOPinUsedType.PWM);
            if (pins.Count > 0)
            {
                // Pin labels follow the NX1 scheme: the prefix becomes "B" and the count restarts
                // at 1 on the first REG_P1D pin.
                string port = "A";
                int feet = 1;
                foreach (var pin in pins)
                {
                    if (pin.Port == Quaneno.Core.MicronPort.REG_P1D && port != "B")
                    {
                        port = "B";
                        feet = 1;
                    }
                    // A pin is pre-checked when the project already lists it in HW_PWMIO.
                    model.AddPin(pin, $"{port}.{feet}", CurrentProject.Action.HW_PWMIO.Contains(pin));
                    feet++;
                }
            }

            if (ShowDialog<NX1EFActionWindow>(model, true))
            {
                var section = new ActionCodegen_NX1
                {
                    FrameRate = model.FrameRate.ToString(),
                    TimeBase = model.TimeBase.GetDescription(),
                    Timer = model.Timer.GetDescription(),
                    PWM_FrameRate = model.HW_PWM_FrameRate
                };
                foreach (var p in model.PinCollection)
                {
                    if (p.Checked)
                        section.PwmPins.Add(p.Pin);
                }
                // Uses the shared writer, so the section and option statements are written only
                // when an Option section exists, with the lower block edited first.
                NX1ActionCommand.ReplaceSection(section.Generate());
            }
        }

    }
}
