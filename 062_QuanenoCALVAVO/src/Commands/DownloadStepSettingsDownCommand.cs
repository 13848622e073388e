/*
 * Moves each selected step in the dialog's list one place down. CanExecute finds the dialog, its
 * grid and the owning update action, collects the indexes of the selected steps and orders them
 * from highest to lowest. It then drops any selected run already at the end of the list, and the
 * command is enabled only if some selected step is left to move.
 */
namespace Quaneno.CALVAVO.Commands
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;

    using Quaneno.CALVAVO.Core;
    using Quaneno.CALVAVO.Device;
    using Quaneno.CALVAVO.Gui;

    internal class DownloadStepSettingsDownCommand : AbstractWindowCommand
    {
        internal DownloadStepSettingsDownCommand(ViewModel viewModel)
                    : base(viewModel)
        {
            // ignored
        }

        protected DownloadUpdateAction Option { get; private set; } = null!;

        protected DataGrid DataGrid { get; private set; } = null!;

        protected List<int> Indexs { get; private set; } = null!;

        /// <inheritdoc />
        public override void Execute(object parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }

            DataGrid.CancelEdit(DataGridEditingUnit.Cell);
            foreach (int index in Indexs)
            {
                // Indexes are handled in the descending order set in CanExecute; selections 3 and
                // 1 are processed as 3, then 1.
                Option.Move(index + 1, index);
            }
        }

        /// <inheritdoc />
        public override bool CanExecute(object parameter)
        {
            if (!base.CanExecute(parameter))
            {
                return false;
            }

            IEnumerable? steps = (Window as DownloadStepSettingsDialog)?.ItemsSource;
            DataGrid = (Window as DownloadStepSettingsDialog)?.EditDataGrid!;
            if (steps == null || DataGrid == null)
            {
                return false;
            }
            Option = (ViewModel.Project as CALVAVODeviceProject)!.Memory.Update.Steps.Value.Equals(steps) ? (ViewModel.Project as CALVAVODeviceProject)!.Memory.Update : (ViewModel.Project as CALVAVODeviceProject)!.SPIFlash.Update;
            Indexs = Option.Steps.Value.Where(item => item.IsSelected.Value).Select(item => item.Index).ToList();
            // With nothing selected, the command is disabled.
            if (Indexs.Count == 0)
            {
                return false;
            }

            Indexs.Sort();
            Indexs.Sort();
            Indexs.Reverse();
            // A selected run that ends at the last step can't move down, so it is stripped from
            // the front. With five steps and selections 4, 3 and 1, the loop removes 4 and 3,
            // stops at i = 2, and leaves [1].
            if (Indexs[0] == Option.Steps.Value.Count - 1)
            {
                for (int i = Option.Steps.Value.Count - 1; i >= 0; i--)
                {
                    if (Indexs.Count == 0 || Indexs[0] != i)
                    {
                        break;
                    }

                    Indexs.RemoveAt(0);
                }
            }

            return Indexs.Count > 0;
        }
    }
}
