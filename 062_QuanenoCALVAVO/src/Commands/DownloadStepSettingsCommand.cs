/*
 * Opens the download step settings dialog modally on the step collection passed as the parameter,
 * and the dialog edits that collection in place. Before showing the dialog, the command snapshots
 * each step's section type and index range and clears all selections. If the dialog isn't
 * accepted, the owning update action is emptied and rebuilt from the snapshot, which restores the
 * old steps. The dialog shares the main window's data context, icon and merged dictionaries, and
 * drop on the main window is off while it is open.
 */
namespace Quaneno.CALVAVO.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;

    using Quaneno.CALVAVO.Core;
    using Quaneno.CALVAVO.Device;
    using Quaneno.CALVAVO.Gui;

    internal class DownloadStepSettingsCommand : ICommands
    {
        protected ObservableCollection<DownloadStep> Steps { get; private set; } = null!;

        protected ViewModel ViewModel { get; private set; } = null!;

        /// <inheritdoc />
        public override void Execute(object parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }

            FormSingleton.MainForm.AllowDrop = false;
            try
            {
                DownloadStepSettingsDialog dialog = new DownloadStepSettingsDialog
                {
                    Owner = FormSingleton.MainForm,
                    ShowInTaskbar = false,
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                    DataContext = FormSingleton.MainForm.DataContext,
                    Icon = FormSingleton.MainForm.Icon
                };
                dialog.ItemsSource = Steps;
                ObservableCollection<DownloadStep> steps = (dialog.ItemsSource as ObservableCollection<DownloadStep>)!;
                // The snapshot stores values, not step objects, because the dialog changes the
                // same DownloadStep instances that the project holds.
                List<Tuple<SectionType, int, int>> oldsSteps = steps.Select(step => Tuple.Create(step.Value, step.StartIndex.Value, step.EndIndex.Value)).ToList();
                foreach (DownloadStep step in steps)
                {
                    step.IsSelected.Value = false;
                }

                // Copying the main window's merged dictionaries gives the dialog the same language
                // resources.
                dialog.Resources.MergedDictionaries.Clear();
                foreach (ResourceDictionary dictionary in FormSingleton.MainForm.Resources.MergedDictionaries)
                {
                    dialog.Resources.MergedDictionaries.Add(dictionary);
                }

                bool? result = dialog.ShowDialog();
                DownloadUpdateAction action = (ViewModel.Project as CALVAVODeviceProject)!.Memory.Update.Steps.Value.Equals(steps) ? (ViewModel.Project as CALVAVODeviceProject)!.Memory.Update : (ViewModel.Project as CALVAVODeviceProject)!.SPIFlash.Update;
                // Any result other than true, including null, reverts the changes.
                if (result != true)
                {
                    while (action.Steps.Value.Count > 0)
                    {
                        action.RemoveStep(action.Steps.Value.Count - 1);
                    }

                    // Each AddStep appends one step, and steps is taken to be the action's own
                    // collection, so its last item is the new step; a saved (type, 2, 5) becomes a
                    // step with StartIndex 2 and EndIndex 5.
                    foreach (Tuple<SectionType, int, int> step in oldsSteps)
                    {
                        action.AddStep(step.Item1);
                        steps[steps.Count - 1].StartIndex.Value = step.Item2;
                        steps[steps.Count - 1].EndIndex.Value = step.Item3;
                    }
                }

                // This runs whether or not the dialog was accepted, so the tool tip reflects the
                // final steps.
                action.OnPropertyToolTipTextChanged();
            }
            finally
            {
                FormSingleton.MainForm.AllowDrop = true;
            }
        }

        /// <inheritdoc />
        public override bool CanExecute(object parameter)
        {
            if (!base.CanExecute(parameter))
            {
                return false;
            }

            // The view model is taken from the main window's data context the first time, because
            // this command is built without one.
            if (ViewModel == null)
            {
                ViewModel = FormSingleton.MainForm?.DataContext as ViewModel;
            }

            // A parameter that isn't an ObservableCollection<DownloadStep> disables the command.
            Steps = parameter as ObservableCollection<DownloadStep>;
            return Steps != null;
        }
    }
}
