/*
 * Shows an option dialog only when the current chip is of the NY6P025 type or in the NY6P016 or
 * NY6P022 series. It fills the dialog's view model from the project's LVD options. When the dialog
 * is confirmed, it replaces three option statements with the chosen level, power-on setting and
 * debounce time.
 */
using Quaneno.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.View.Option.LVD;
using Quaneno.QCode.Wpf.ViewModel.Option.LVD;

namespace Quaneno.QCode.Wpf.Command
{
    internal class LVDCommand_NY6:SectionCommand
    {
        public override bool CanRun(IProject project)
        {
            if(project?.CurrentChip?.ChipType==MaskRomId.NY6P025 ||
                project?.CurrentChip?.Series == ChipSeries.NY6P016 ||
                project?.CurrentChip?.Series == ChipSeries.NY6P022)
            { return true; }
            return false;
        }
        public override void Run()
        {
            var vm = new LVDViewModel_NY6()
            {
                IsNY6P025 = CurrentProject.CurrentChip.ChipType == MaskRomId.NY6P025,
                Mode = CurrentProject.Options.LVD.Level,
                PowerOnDetect = CurrentProject.Options.LVD.PowerOnDetect,
                Debounce = CurrentProject.Options.LVD.Debounce
            };
            if (!this.ShowDialog<LVDWindow>(vm, true))
            { return; }
            // Mode 2 and Debounce 10 give LVD_Selection = LVD2 and LVD_Debounce = 10ms; IsNY6P025
            // is passed only with the first statement.
            Editor.LayoutManager.ReplaceOptionStatements(
                new VariableAssignStatementContent("LVD_Selection", $"LVD{vm.Mode}", vm.IsNY6P025),
                new VariableAssignStatementContent("PowerOnLVD",vm.PowerOnDetect ? "Enable":"Disable"),
                new VariableAssignStatementContent("LVD_Debounce", $"{ vm.Debounce}ms"));
        }
    }
}
