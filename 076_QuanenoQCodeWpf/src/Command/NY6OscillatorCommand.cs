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
    /// NY6 reuses the VALRATRA view model and window with the clock control hidden, so only the time
    /// base is edited and written.
    /// </summary>
    internal class NY6OscillatorCommand : SectionCommand
    {
        public override void Run()
        {
            var vm = new NY7OscillatorViewModel()
            {
                ClockVisibled = false,
                TimeBase = CurrentProject.Options.TimeBaseMode
            };

            if (!ShowDialog<NY7OscillatorWindow>(vm, true)) return;

            var generator = new OscillatorCodeGen()
            {
                TimeBase = vm.TimeBase.GetDescription()
            };

            LayoutManager.ReplaceOptionStatements(
                generator.Generate());
        }
    }
}
