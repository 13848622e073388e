/*
 * Edits the Random option, with the chip's MaximumRandom as the dialog's upper bound. A saved
 * value of 0 or less opens the dialog as disabled. When accepted, Random is written as the text of
 * the chosen value, enabled according to the dialog.
 */
using Quaneno.Bin;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Option.Random;
using Quaneno.QCode.Wpf.ViewModel.Option.Random;

namespace Quaneno.QCode.Wpf.Command
{
    internal class RandomOptionCommand : SectionCommand
    {
        public override void Run()
        {
            RandomViewModel model = new RandomViewModel
            {
                Maximum = CurrentProject.CurrentChip.MaximumRandom,
                Value = CurrentProject.Options.Random,
                Enabled = CurrentProject.Options.Random > 0,
            };

            if (false == ShowDialog<RandomWindow>(model, true))
                return;

            LayoutManager.ReplaceOptionStatements(new VariableAssignStatementContent[]
            {
                new VariableAssignStatementContent("Random", model.Value.ToString(), model.Enabled),
            });
        }
    }
}
