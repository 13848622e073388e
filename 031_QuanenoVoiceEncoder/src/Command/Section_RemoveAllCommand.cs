/*
 * Removes every voice section from the project. CanExecute enables it whenever the project has at
 * least one section, once a window and its DataGrid have been found. Execute reruns that check,
 * cancels any grid edit, then removes the sections one by one by index. Dropping is disabled and a
 * wait cursor shown meanwhile, and both are restored in the catch too.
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
    public class Section_RemoveAllCommand : absMenuItemCommand
    {
        internal DataGrid DataGrid { get; private set; }
        internal Window Window { get; private set; }

        internal Section_RemoveAllCommand(ViewModel viewModel) :
            base(viewModel, MenuItemType.RemoveAll)
        { }

        public override void Execute(object parameter)
        {
            try
            {
                ViewModel.VoiceSectionViewModel.AllowDrop = false;
                if (this.CanExecute(parameter) == false) throw new Exception();
                GuiFactory.CancelUiEdit(this.Window);
                Mouse.OverrideCursor = Cursors.Wait;
                // Indexes are removed highest first, so if a removal renumbers the sections after
                // it, the indexes still pending, all lower, stay valid. Sections 0, 1 and 2 are
                // removed as 2, 1, 0.
                var items = this.ViewModel.VoiceEncoderProject.VoiceSection.Select(section => section.Index).ToList();
                items.Sort();
                items.Reverse();
                foreach (var item in items)
                    this.ViewModel.VoiceSectionViewModel.Project.RemoveVoiceSection(item);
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

                return SetEnabled(ViewModel.VoiceEncoderProject.VoiceSection.Count > 0);
            }
            catch
            {
                return SetEnabled(false);
            }
        }
    }
}
