/*
 * Edits the clock and time base for VALRATRA chips with NY7OscillatorWindow, starting from the
 * project's OSC clock and time base mode. On OK, both values go to an OscillatorCodeGen as enum
 * descriptions, and its generated statements replace the option section.
 */
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Command.Oscillator.CodeGenerator;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.ViewModel.Option.Oscillator;
using Quaneno.QCode.Wpf.View.Option.Oscillator;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.Command
{
    /// <summary>
    /// VALRATRA oscillator dialog: the clock is shown and written along with the time base.
    /// </summary>
    internal class NY7OscillatorCommand : SectionCommand
    {
        public override void Run()
        {
            // The NY6 command uses the same view model with ClockVisibled false. Here it is true,
            // so the dialog also edits the clock.
            var vm = new NY7OscillatorViewModel()
            {
                ClockVisibled = true,
                Clock = CurrentProject.Options.OSC.Clock,
                TimeBase = CurrentProject.Options.TimeBaseMode
            };

            // A cancelled dialog leaves the option statements unchanged.
            if (!ShowDialog<NY7OscillatorWindow>(vm, true)) return;

            var generator = new OscillatorCodeGen()
            {
                Clock = vm.Clock.GetDescription(),
                TimeBase = vm.TimeBase.GetDescription()
            };

            LayoutManager.ReplaceOptionStatements(
                generator.Generate());
        }
    }
}
