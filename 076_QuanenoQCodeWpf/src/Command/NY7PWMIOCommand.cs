using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.ViewModel.PWMIO;
using Quaneno.QCode.Wpf.View.PWMIO;

namespace Quaneno.QCode.Wpf.Command
{
    /// <summary>
    /// VALRATRA PWM IO option; the step value is written with its default ToString form.
    /// </summary>
    internal class NY7PWMIOCommand : SectionCommand
    {
        public override void Run()
        {
            var vm = new NY7PWMIOViewModel()
            {
                Step = CurrentProject.Options.PWMIOStep
            };

            if (!ShowDialog<NY7PWMIOWindow>(vm, true)) return;

            LayoutManager.ReplaceOptionStatements(
                new VariableAssignStatementContent("PWMIO_Step", vm.Step.ToString()));
        }
    }
}
