/*
 * Edits the project's oscillator options through a dialog seeded with the current clock, time base
 * and LVR halt setting. On OK it turns the chosen clock and time base into their GetDescription
 * strings and hands OscillatorCodeGen's generated statements to the layout manager, which replaces
 * the option statements.
 */
using Quaneno.QCode.Wpf;
using Quaneno.QCode.Wpf.Command.Oscillator.CodeGenerator;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Option.Oscillator;
using Quaneno.QCode.Wpf.ViewModel.Option.Oscillator;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.Command
{
    class IxbeZoOscillatorCommand : SectionCommand
    {
        public override void Run()
        {
            IxbeZoOscillatorViewModel viewModel = new IxbeZoOscillatorViewModel()
            {
                Clock = CurrentProject.Options.OSC.Clock,
                TimeBase = CurrentProject.Options.TimeBaseMode,
                LVR_Halt = CurrentProject.Options.OSC.LVR_Halt
            };
            if (!ShowDialog<IxbeZoOscillatorWindow>(viewModel)) return;
            LayoutManager.ReplaceOptionStatements(new OscillatorCodeGen
            {
                Clock = viewModel.Clock.GetDescription(),
                TimeBase = viewModel.TimeBase.GetDescription(),
                LVR_Halt = viewModel.LVR_Halt
            }.Generate());
        }
    }

}
