/*
 * Opens the modal play-list window for the demo sections. Execute disables drop, pauses the load
 * timer, commits UI edits and refreshes the demo data. It then shows the form bound to the same
 * view model, with the current chip's display text added to the title. Drop and the timer are
 * restored after the form closes or on any exception.
 */
using Quaneno.Tools;
using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Gui;
using System;
using System.Linq;
using System.Windows;

namespace Quaneno.VoiceEncoder.Command
{
    internal class Menu_PlayListCommand : absMenuItemCommand
    {
        internal DefaultForm Window { get; private set; }

        internal Menu_PlayListCommand(ViewModel viewModel) : base(viewModel, Core.MenuItemType.Demo) { }

        public override void Execute(object parameter)
        {
            try
            {
                ViewModel.VoiceSectionViewModel.AllowDrop = false;
                if (!CanExecute(parameter))
                    throw new Exception();
                Window.LoadTimerStop();

                GuiFactory.CancelUiEdit(Window);
                GuiFactory.DemoUpdate(ViewModel);

                PlayListForm form = new PlayListForm()
                {
                    DataContext = ViewModel,
                    Owner = Window,
                };

                // Chip.Value indexes Chip.List to get the chip's display text for the title.
                form.Title = $"{form.Title} - {ViewModel.VoiceEncoderProject.Info.Chip.List[ViewModel.VoiceEncoderProject.Info.Chip.Value].Text}";

                //focus issue: when content rendered, remove source-data-grid's selected items

                form.ContentRendered += (sender, args) =>
                {
                    var dataGrid_sourceFiles_PlayList = Factory.DependencyFactory.GetFirstChildOfTypes<SourceFileDataGrid>(form);
                    var dataGrid_Command_PlayList = Factory.DependencyFactory.GetFirstChildOfTypes<CommandDataGrid>(form);

                    // The source-file grid's selection is cleared only when both grids are found
                    // and the command grid already has a selected item.
                    if (dataGrid_sourceFiles_PlayList != null && dataGrid_Command_PlayList?.SelectedItem != null)
                    {
                        dataGrid_sourceFiles_PlayList.SelectedItems.Clear();
                    }
                };


                // Modal, so drop is re-enabled only after the user closes the form.
                form.ShowDialog();
                ViewModel.VoiceSectionViewModel.AllowDrop = true;
            }
            catch
            {
                ViewModel.VoiceSectionViewModel.AllowDrop = true;
            }
            finally
            {
                Window?.LoadTimerStart();
            }
        }

        public override bool CanExecute(object parameter)
        {
            try
            {
                if (Window == null)
                {
                    Window = parameter as DefaultForm;
                }

                // Enabled only when the demo function is on and some section supports demo for the
                // project's chip. Any exception disables it.
                var voices = ViewModel.VoiceEncoderProject.VoiceSection.Where(section => section.SupportDemo(ViewModel.VoiceSectionViewModel.Project.Info.Chip.Value)).ToList();

                return SetEnabled(ViewModel.Functions.Demo && voices.Count > 0);
            }
            catch
            {
                return SetEnabled(false);
            }
        }
    }
}
