/*
 * Opens the frequency division dialog for IxbeZo chips, seeded from the project's current FD
 * option, and on confirmation rewrites the FD option statement from the chosen value.
 */
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Option;
using Quaneno.QCode.Wpf.View.Option.FD;
using Quaneno.QCode.Wpf.ViewModel.Option.FD;
using Quaneno.Util;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.Command
{
    /// <summary>
    /// Frequency division option for IxbeZo chips, offering FD1 to FD6.
    /// </summary>
    class FdOptionCommand_IxbeZo : SectionCommand
    {
        public override void Run()
        {
            // The dialog starts enabled whenever the stored value is anything but None. A stored
            // FD3 gives Enabled true with FD3 selected, while None gives Enabled false.
            var viewModel = new FDViewModel()
            {
                FD_Items = new List<Core.FDType>()
                {
                    Core.FDType.FD1,
                    Core.FDType.FD2,
                    Core.FDType.FD3,
                    Core.FDType.FD4,
                    Core.FDType.FD5,
                    Core.FDType.FD6
                },
                Enabled = CurrentProject.Options.Fd != Core.FDType.None,
                FD = CurrentProject.Options.Fd
            };

            if (ShowDialog<FDWindow_IxbeZo>(viewModel))
            {
                // Runs only when the dialog returns true. The FD statement carries the description
                // of the chosen value together with the Enabled flag.
                LayoutManager.ReplaceOptionStatements(new VariableAssignStatementContent[]
                {
                    new VariableAssignStatementContent("FD", viewModel.FD.GetDescription(), viewModel.Enabled)
                });
            }
        }
    }
}
