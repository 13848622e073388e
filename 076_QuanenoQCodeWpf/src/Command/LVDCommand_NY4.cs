/*
 * Opens the LVD dialog for NY4 chips, with an enable switch and a debounce limit of 512, then
 * rewrites the LVD option statements once the dialog is confirmed.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Option;
using Quaneno.QCode.Wpf.View.Option.LVD;
using Quaneno.QCode.Wpf.ViewModel.Option.LVD;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.Command
{
    class LVDCommand_NY4 : SectionCommand
    {
        /// <summary>
        /// Returns false for a null project, a null chip, or a chip without LVD support.
        /// </summary>
        public override bool CanRun(IProject project)
        {
            if (project == null) return false;
            return project.CurrentChip?.Supports(Quaneno.Core.HardwareFunction.LVD) == true;
        }

        public override void Run()
        {
            var viewModel = new LVDViewModel_NY4()
            {
                Enabled = CurrentProject.Options.LVD.Enabled,
                PowerOnDetect = CurrentProject.Options.LVD.PowerOnDetect,
                Debounce = CurrentProject.Options.LVD.Debounce,
                MaxDebounce = 512
            };

            if (ShowDialog<LVDWindow_NY4>(viewModel))
            {
                // LVD, PowerOnLVD and LVD_Debounce all carry the Enabled flag. When disabled,
                // their text is still built, such as "Disable" or "64ms", but passed with false.
                // LVD_Selection always gets null and false.
                LayoutManager.ReplaceOptionStatements(new VariableAssignStatementContent[]
                {
                    new VariableAssignStatementContent("LVD_Selection",null,false),
                    new VariableAssignStatementContent("LVD",viewModel.Enabled ? "Enable":"Disable",viewModel.Enabled),
                    new VariableAssignStatementContent("PowerOnLVD",viewModel.PowerOnDetect ? "Enable":"Disable",viewModel.Enabled),
                    new VariableAssignStatementContent("LVD_Debounce",$"{viewModel.Debounce}ms",viewModel.Enabled)
                });
            }
        }
    }
}
