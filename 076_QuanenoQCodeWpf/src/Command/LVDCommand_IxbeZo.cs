/*
 * Opens the LVD dialog for IxbeZo chips and, on confirmation, rewrites the LVD option statements
 * from the chosen power-on detection and debounce values.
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
    /// <summary>
    /// LVD option for IxbeZo chips; it has no enable switch and no CanRun override of its own.
    /// </summary>
    class LVDCommand_IxbeZo : SectionCommand
    {
        public override void Run()
        {
            // Only power-on detection and debounce are loaded; no enable flag is read.
            var viewModel = new LVDViewModel()
            {
                PowerOnDetect = CurrentProject.Options.LVD.PowerOnDetect,
                Debounce = CurrentProject.Options.LVD.Debounce
            };

            if (ShowDialog<LVDWindow_IxbeZo>(viewModel))
            {
                // LVD_Selection is written with a null value and a false flag. The other two
                // statements use the two-argument form, and a debounce of 64 becomes "64ms".
                LayoutManager.ReplaceOptionStatements(new VariableAssignStatementContent[]
                {
                    new VariableAssignStatementContent("LVD_Selection",null,false),
                    new VariableAssignStatementContent("PowerOnLVD",viewModel.PowerOnDetect ? "Enable":"Disable"),
                    new VariableAssignStatementContent("LVD_Debounce",$"{viewModel.Debounce}ms")
                });
            }
        }
    }
}
