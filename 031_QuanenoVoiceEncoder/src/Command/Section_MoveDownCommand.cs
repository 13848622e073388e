/*
 * Moves every selected voice section one row down, except the selected sections already packed
 * against the end of the list. CanExecute both gates the command and rebuilds ActionIndex, which
 * holds the selected indexes highest first. Execute calls CanExecute again, then walks that list,
 * passing index + 1 and the section at index to ModifyVoiceSection. Dropping is switched off and a
 * wait cursor shown while it runs. Both are restored on success and in the catch, which also
 * absorbs the exception thrown when CanExecute refuses.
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
    public class Section_MoveDownCommand : absMenuItemCommand
    {
        internal DataGrid DataGrid { get; private set; }
        internal Window Window { get; private set; }
        /// <summary>
        /// Selected indexes to move, highest first; rebuilt on every CanExecute call and then read
        /// by Execute.
        /// </summary>
        internal List<int> ActionIndex { get; private set; }

        internal Section_MoveDownCommand(ViewModel viewModel) :
            base(viewModel, MenuItemType.MoveDown)
        {
        }

        public override void Execute(object parameter)
        {
            try
            {
                ViewModel.VoiceSectionViewModel.AllowDrop = false;
                // Running CanExecute here makes ActionIndex reflect the current selection, not the
                // one seen when the menu was last refreshed.
                if (this.CanExecute(parameter) == false) throw new Exception();
                GuiFactory.CancelUiEdit(this.Window);
                Mouse.OverrideCursor = Cursors.Wait;
                foreach (var index in ActionIndex)
                    this.ViewModel.VoiceSectionViewModel.Project.ModifyVoiceSection(index + 1, ViewModel.VoiceEncoderProject.VoiceSection[index]);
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
                // The window comes from the first parameter that is a Window and is kept; later
                // parameters are ignored once it is set.
                if (this.Window == null) this.Window = parameter as Window;
                if (this.Window == null) return SetEnabled(false);
                if (this.DataGrid == null) this.DataGrid = DependencyFactory.GetFirstChildOfTypes<DataGrid>(this.Window);
                if (this.DataGrid == null) return SetEnabled(false);

                ActionIndex = this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items
                                  .Where(item => item.IsSelected.Value && item.Index != -1)
                                    .Select(item => item.Index).ToList();

                ActionIndex.Sort();
                ActionIndex.Reverse();
                if (ActionIndex.Count == 0) return SetEnabled(false);

                // A selected block touching the last row cannot move down, so it is stripped.
                // Example with five sections and rows 4, 3 and 1 selected: the list [4, 3, 1]
                // loses 4 and 3, the loop stops at 1, and only row 1 moves.
                if (ActionIndex[0] == this.ViewModel.VoiceEncoderProject.VoiceSection.Count - 1)
                {
                    for (int i = this.ViewModel.VoiceEncoderProject.VoiceSection.Count - 1; i >= 0; i--)
                    {
                        if (ActionIndex.Count == 0 || ActionIndex[0] != i) break;
                        ActionIndex.RemoveAt(0);
                    }
                }
                return SetEnabled(
                    this.ViewModel.VoiceEncoderProject.VoiceSection.Count > 0 &&
                    this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.Where(item => item.IsSelected.Value).Count() > 0 && 
                    ActionIndex.Count > 0);
            }
            catch
            {
                return SetEnabled(false);
            }
        }
    }
}
