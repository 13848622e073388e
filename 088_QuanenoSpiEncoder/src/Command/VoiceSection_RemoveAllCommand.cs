/*
 * Removes every voice section as one undoable step, taking a backup on the voice-section add
 * command before the removal and pushing the action after it.
 */
using System.Windows.Controls;
using Quaneno.Gui.Wpf;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command;

internal class VoiceSection_RemoveAllCommand : Abstract_Window_MenuItemCommand
{
    public VoiceSection_RemoveAllCommand(ViewModel viewModel) : base(viewModel, MenuItemType.VoiceSection_RemoveAll, true) { }

    protected internal DataGrid DataGrid { get; private set; }

    protected override void Execute()
    {
        var voiceSectionAddCommand = ViewModel.GetVoiceSection_AddCommand;
        voiceSectionAddCommand?.BackupSections();

        DataGrid?.SelectedItems.Clear();
        // Sections are removed from the front one at a time through the project's
        // RemoveVoiceSection until the list is empty.
        while (ViewModel?.Project?.VoiceSection.Items.Count > 0)
        {
            ViewModel?.Project?.RemoveVoiceSection(0);
        }

        voiceSectionAddCommand?.PushAction(true);
    }

    protected override bool CanExecute()
    {
        try
        {
            if (Window == null)
            {
                return false;
            }

            // The grid is looked up once and cached; without it the command stays disabled.
            DataGrid ??= Window.GetFirstChildOfTypes<VoiceDataGrid>();
            if (DataGrid == null)
            {
                return false;
            }

            // A null ViewModel leaves the command enabled; otherwise at least one section must
            // exist.
            return ViewModel == null || (ViewModel.Project?.VoiceSection.Items.Count ?? 0) != 0;
        }
        catch
        {
            return false;
        }
    }
}
