/*
 * Edits the NX1EF oscillator options. The clock list offered in the dialog depends on the chip,
 * and the dialog is seeded from the project's oscillator settings and touch-key count. On OK the
 * chosen high clock, LVR halt and sleep mode are turned into option statements that replace the
 * existing ones.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Service.Chip;
using Quaneno.QCode.Wpf;
using Quaneno.QCode.Wpf.Command.Oscillator.CodeGenerator;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Option.Oscillator;
using Quaneno.QCode.Wpf.ViewModel.Option.Oscillator;
using Quaneno.Util;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.Command
{
    class NX1EFOscillatorCommand : SectionCommand
    {
        public override void Run()
        {
            // Every chip is offered 16, 32 and 40 MHz. 48 MHz is added only when the current chip
            // reports the High_Clock_48MHz function.
            List<ClockMode> availableClocks = new List<ClockMode>()
            {
                ClockMode.C_16MHz,
                ClockMode.C_32MHz,
                ClockMode.C_40MHz
            };


            if (CurrentProject.CurrentChip.Supports(QCodeFunction.High_Clock_48MHz))
                availableClocks.Add(ClockMode.C_48MHz);


            // StandbyMode follows the chip's Sleep_Range_2 support, and TouchMode is true as soon
            // as the project has at least one touch key.
            NX1EFOscillatorViewModel viewModel = new NX1EFOscillatorViewModel(availableClocks)
            {
                StandbyMode = CurrentProject.CurrentChip.Supports(QCodeFunction.Sleep_Range_2),
                HighClock = CurrentProject.Options.OSC.HighClock,
                Sleep = CurrentProject.Options.OSC.Sleep,
                LVR_Halt = CurrentProject.Options.OSC.LVR_Halt,
                TouchMode = CurrentProject.TouchKey.Count >0
            };


            if (!ShowDialog<NX1EFOscillatorWindow>(viewModel)) return;


            // Only RTC sleep gives a Sleep value ("RTC_Only"). Every other sleep mode passes null,
            // and the clock is sent as its GetDescription text.
            LayoutManager.ReplaceOptionStatements(new OscillatorCodeGen()
            {
                HighClockFrequency = viewModel.HighClock.GetDescription(),
                LVR_Halt = viewModel.LVR_Halt,
                Sleep = viewModel.Sleep == Quaneno.QCode.Core.SleepMode.RTC ? "RTC_Only" : null
            }.Generate());
        }
    }
}
