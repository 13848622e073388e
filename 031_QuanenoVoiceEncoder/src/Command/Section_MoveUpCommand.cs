/*
 * Moves every selected voice section one row up, skipping the selected run that already starts at
 * the top. CanExecute fills ActionIndex with the selected indexes in ascending order and decides
 * whether the menu item is enabled. Execute reruns it, then hands each index - 1 and the section
 * at index to ModifyVoiceSection, lowest first. AllowDrop is off and the wait cursor on for the
 * duration, and both are reset in the catch as well.
 */
using Quaneno.VoiceEncoder.Factory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quaneno.Audio.Gui;
using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Properties;


namespace Quaneno.VoiceEncoder.Command
{
    public class Section_MoveUpCommand : absMenuItemCommand
    {
        internal DataGrid DataGrid { get; private set; }
        internal Window Window { get; private set; }
        /// <summary>
        /// Ascending indexes of the selected rows that can still move up; refreshed by each
        /// CanExecute.
        /// </summary>
        internal List<int> ActionIndex { get; private set; }

        internal Section_MoveUpCommand(ViewModel viewModel) :
            base(viewModel, MenuItemType.MoveUp)
        { }

        public override void Execute(object parameter)
        {
            try
            {
                ViewModel.VoiceSectionViewModel.AllowDrop = false;
                if (this.CanExecute(parameter) == false) throw new Exception();
                GuiFactory.CancelUiEdit(this.Window);
                Mouse.OverrideCursor = Cursors.Wait;
                foreach (var index in ActionIndex)
                    this.ViewModel.VoiceSectionViewModel.Project.ModifyVoiceSection(index - 1, ViewModel.VoiceEncoderProject.VoiceSection[index]);
                ViewModel.VoiceSectionViewModel.AllowDrop = true;
                Mouse.OverrideCursor = null;
            }
            catch
            {
                ViewModel.VoiceSectionViewModel.AllowDrop = true;
                Mouse.OverrideCursor = null;
            }
        }

        public override bool CanExecute(object parameter)
        {
            try
            {
                if (this.Window == null) this.Window = parameter as Window;
                if (this.Window == null) return SetEnabled(false);
                if (this.DataGrid == null) this.DataGrid = DependencyFactory.GetFirstChildOfTypes<DataGrid>(this.Window);
                if (this.DataGrid == null) return SetEnabled(false);

                // Items whose Index is -1 are left out of the move list, though they still count
                // as selected in the final enabled test.
                ActionIndex = this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items
                                    .Where(item => item.IsSelected.Value && item.Index != -1)
                                    .Select(item => item.Index).ToList();

                ActionIndex.Sort();
                if (ActionIndex.Count == 0) return SetEnabled(false);

                // Strips the contiguous run starting at row 0, which has nowhere to go. Example:
                // rows 0, 1 and 3 selected give [0, 1, 3]; 0 and 1 are removed, the loop stops
                // when i is 2, and [3] is left.
                if (ActionIndex[0] == 0)
                {
                    for (int i = 0; i < this.ViewModel.VoiceEncoderProject.VoiceSection.Count; i++)
                    {
                        if (ActionIndex.Count == 0 || ActionIndex[0] != i) break;
                        ActionIndex.RemoveAt(0);
                    }
                }
                return SetEnabled(ViewModel?.VoiceEncoderProject.VoiceSection.Count > 0 && ViewModel?.VoiceSectionViewModel?.Project?.VoiceSection?.Items?.Where(item => item.IsSelected.Value)?.Count() > 0 && ActionIndex.Count > 0);
            }
            catch
            {
                return SetEnabled(false);
            }
        }
    }
}
