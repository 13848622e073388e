/*
 * Adds steps to the sentence list from the voice sections selected in the voice grid, pushing the
 * work as one undoable action. CanExecute stores the sorted project indices of the selection in
 * ActionIndex, and Execute passes that list to the action, so it reflects the selection at the
 * last CanExecute call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Quaneno.Gui.Wpf;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command;

internal class VoiceSection_AddSteptoSentencesbyStepCommand : Abstract_Window_MenuItemCommand
{
    public VoiceSection_AddSteptoSentencesbyStepCommand(ViewModel viewModel) : base(viewModel, MenuItemType.VoiceSection_AddSteptoSentencesbyStep, true) { }

    protected internal DataGrid DataGrid { get; private set; }
    protected           List<int>     ActionIndex { get; private set; }

    protected override void Execute() => ViewModel.UndoManager.Push(new VoiceSection_AddSteptoSentencesbyStepAction(ViewModel, ActionIndex));

    protected override bool CanExecute()
    {
        try
        {
            if (Window == null)
            {
                return false;
            }

            // The grid is looked up once and then cached.
            DataGrid ??= Window.GetFirstChildOfTypes<VoiceDataGrid>();
            if (DataGrid == null)
            {
                return false;
            }

            // Selected items not found in the project, where IndexOf gives -1, are dropped;
            // sorting keeps the indices in list order.
            ActionIndex = ViewModel?.Project == null
                ? new List<int>()
                : DataGrid?.SelectedItems.Cast<Voice_Section>().Select(item => ViewModel.Project.VoiceSection.Items.IndexOf(item)).Where(index => index != -1).ToList();
            ActionIndex.Sort();

            // A last sentence with no section is a free step to fill, so it enables the command
            // even when StepCount is already at MaxStepCount.
            var step = ViewModel?.Project?.Sentences.Items.Count > 0 && ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1].Section.Value == null
                ? ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1]
                : null;

            // Otherwise one more step must fit: with MaxStepCount 10, StepCount 9 passes and 10
            // fails.
            return ActionIndex.Count != 0 && (step != null || ViewModel?.Project?.Sentences.StepCount + 1 <= ViewModel?.Project?.Sentences.Items.MaxStepCount);
        }
        catch
        {
            return false;
        }
    }
}
