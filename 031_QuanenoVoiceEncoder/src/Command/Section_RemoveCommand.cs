/*
 * Removes the selected voice sections. CanExecute enables it when the project has sections and at
 * least one item is selected. Execute reruns that check, collects the selected items that are
 * Section instances, and calls RemoveVoiceSection with each one's Index. AllowDrop and the wait
 * cursor are set for the run and restored on both the normal and the catch path.
 */
using Quaneno.VoiceEncoder.Factory;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quaneno.Audio.Gui;
using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Properties;


namespace Quaneno.VoiceEncoder.Command
{
    public class Section_RemoveCommand : absMenuItemCommand
    {
        internal DataGrid DataGrid { get; private set; }
        internal Window Window { get; private set; }

        internal Section_RemoveCommand(ViewModel viewModel) :
            base(viewModel, MenuItemType.Remove)
        { }

        public override void Execute(object parameter)
        {
            try
            {
                ViewModel.VoiceSectionViewModel.AllowDrop = false;
                if (this.CanExecute(parameter) == false) throw new Exception();
                GuiFactory.CancelUiEdit(this.Window);
                Mouse.OverrideCursor = Cursors.Wait;
                var items = ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items
                                     .Where(item => item.IsSelected.Value)
                                     .OfType<Audio.Gui.Core.Section>().ToList();

                // Sort uses Section's default comparer, so the removal order after Reverse follows
                // that comparison; if Section cannot be compared, Sort throws and the catch
                // restores the UI without removing anything.
                items.Sort();
                items.Reverse();
                foreach (var item in items)
                    ViewModel.VoiceSectionViewModel.Project.RemoveVoiceSection(item.Index);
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

                // Selected items that are not Sections still enable the command but are skipped by
                // Execute's OfType filter.
                return SetEnabled(
                    ViewModel.VoiceEncoderProject.VoiceSection.Count > 0 && 
                    ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.Where(item => item.IsSelected.Value).Count() > 0);
            }
            catch
            {
                return SetEnabled(false);
            }
        }
    }
}
