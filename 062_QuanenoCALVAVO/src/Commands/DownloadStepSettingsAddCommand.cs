/*
 * Appends a step to the download step list shown in the step settings dialog. CanExecute finds the
 * dialog, its edit grid and the update action (Memory or SPIFlash) that owns the shown list, and
 * caches all three for Execute. It refuses once the list holds MAX_STEPS_COUNT steps.
 */
namespace Quaneno.CALVAVO.Commands
{
    using System.Collections;
    using System.Windows.Controls;

    using Quaneno.CALVAVO.Core;
    using Quaneno.CALVAVO.Device;
    using Quaneno.CALVAVO.Gui;

    internal class DownloadStepSettingsAddCommand : AbstractWindowCommand
    {
        internal DownloadStepSettingsAddCommand(ViewModel viewModel)
                    : base(viewModel)
        {
            // ignored
        }

        protected DownloadUpdateAction Option { get; private set; } = null!;

        protected DataGrid DataGrid { get; private set; } = null!;

        /// <inheritdoc />
        public override void Execute(object parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }

            // Any pending cell edit is dropped first, so the grid isn't mid-edit while the
            // collection changes.
            DataGrid.CancelEdit(DataGridEditingUnit.Cell);
            // The new step takes the last step's section type, or Unknown when the list is empty.
            Option.AddStep(Option.Steps.Value.Count > 0 ? Option.Steps.Value[Option.Steps.Value.Count - 1].Value : SectionType.Unknown);
            DataGrid.ScrollIntoView(Option.Steps.Value[Option.Steps.Value.Count - 1]);
            // Selection is set from each step's Last flag, so steps without it are deselected.
            foreach (DownloadStep step in Option.Steps.Value)
            {
                step.IsSelected.Value = step.Last;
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

            // The owner is picked by comparing the dialog's list with Memory.Update's list; any
            // other list is treated as SPIFlash.Update's.
            Option = (ViewModel.Project as CALVAVODeviceProject)!.Memory.Update.Steps.Value.Equals(steps) ? (ViewModel.Project as CALVAVODeviceProject)!.Memory.Update : (ViewModel.Project as CALVAVODeviceProject)!.SPIFlash.Update;
            return Option.Steps.Value.Count < Option.MAX_STEPS_COUNT;
        }
    }
}
