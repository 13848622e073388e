/*
 * Edits the comparator option in a dialog and writes the result back as a Comparator assignment.
 * The command is offered only when a project is open and its current chip reports comparator
 * support.
 */
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Option.Comparator;
using Quaneno.QCode.Wpf.ViewModel.Option.Comparator;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.Core;

namespace Quaneno.QCode.Wpf.Command
{
    /// <summary>
    /// Comparator option command.
    /// </summary>
    class ComparatorOptionCommand : SectionCommand
    {
        public override bool CanRun(IProject project)
        {
            if (project == null)
            {
                return false;
            }
            // A null current chip makes the conditional expression null, and the comparison with
            // true turns that into false.
            return project.CurrentChip?.Supports(HardwareFunction.Comparator) == true;
        }

        public override void Run()
        {
            ComparatorViewModel viewModel = new ComparatorViewModel()
            {
                Enabled = CurrentProject.Options.Comparator,
                ComparaterCounter = CurrentProject.Options.ComparatorCounter
            };
            if (!ShowDialog<ComparatorWindow>(viewModel, true))
            {
                return;
            }
            LayoutManager.ReplaceOptionStatements(
                new VariableAssignStatementContent("Comparator", "Enable", viewModel.Enabled)
                );
        }
    }
}
