/*
 * Lets the user pick the NY9T time base in NY9TOscillatorWindow, starting from the project's time
 * base mode. On OK, the choice goes to an OscillatorCodeGen as its enum description, and the
 * generated statements replace the option section.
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
    internal class NY9TOscillatorCommand : SectionCommand
    {
        public override void Run()
        {
            var vm = new NY9TOscillatorViewModel()
            {
                TimeBase = CurrentProject.Options.TimeBaseMode
            };

            // On cancel, Run returns and the project keeps its previous time base statement.
            if (!ShowDialog<NY9TOscillatorWindow>(vm, true)) return;

            var generator = new OscillatorCodeGen()
            {
                TimeBase = vm.TimeBase.GetDescription()
            };

            LayoutManager.ReplaceOptionStatements(
                generator.Generate());
        }
    }
}
