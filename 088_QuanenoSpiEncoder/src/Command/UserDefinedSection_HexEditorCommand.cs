/*
 * Opens the one selected user-defined section's file in a modal hex editor and records any
 * resulting change as a single undo step. CanExecute stores the selected index in ActionIndex, and
 * Execute reads ActionIndex[0], so Execute depends on that check having passed. Once the editor
 * closes, the section list is snapshotted, the edited section is reloaded, and a second snapshot
 * is compared with the first to decide whether an undo entry is pushed.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.Generic;

using Quaneno.Gui.Wpf;
using Quaneno.Gui.Wpf.Core;
using Quaneno.Tools;

using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;

using Quaneno.SpiEncoder.Factory;
using DependencyFactory = Quaneno.SpiEncoder.Factory.DependencyFactory;

namespace Quaneno.SpiEncoder.Command
{
    internal class UserDefinedSection_HexEditorCommand : Abstract_Window_MenuItemCommand
    {
        protected internal DataGrid DataGrid { get; private set; }
        protected internal List<int> ActionIndex { get; private set; }

        public UserDefinedSection_HexEditorCommand(ViewModel viewModel) :
            base(viewModel, MenuItemType.UserDefinedSection_HexEditor, true)
        { }

        protected override void Execute()
        {
            Mouse.OverrideCursor = Cursors.Wait;

            // Runs once the editor window's handle exists. It loads the section's file into the
            // window's ByteProvider, fits the window width to the content, and clears the wait
            // cursor set above.
            void OnLoaded(object sender, EventArgs args)
            {
                var editor = (Window)sender;
                (editor.DataContext as ByteProvider)?.OpenFile(
                    ViewModel.Project.UserDefinedSection.Items[ActionIndex[0]].Path.Value);

                editor.SizeToContent = SizeToContent.Width;

                Mouse.OverrideCursor = null;
            }

            var context = new ByteProvider(ToolId.None, 64, null);

            var window = new HexEditorWindow
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                DataContext = context,
                Owner = Window,
                Icon = Window.Icon,
                Title = ViewModel.Project.UserDefinedSection.Items[ActionIndex[0]].Path.Value
            };

            window.SourceInitialized += OnLoaded;
            window.ShowDialog();

            // ShowDialog blocks until the editor closes, so the provider is disposed only after
            // editing has ended.
            context.Dispose();

            // This snapshot is taken before Reload, so it holds the section as the project had it
            // before the editor ran.
            var before = ViewModel.Project.UserDefinedSection.Items.Select(item => new UndoUserDefinedSection(item)).ToList();

            ViewModel.Project.UserDefinedSection.Items[ActionIndex[0]].Reload();

            var after = ViewModel.Project.UserDefinedSection.Items.Select(item => new UndoUserDefinedSection(item)).ToList();

            // An undo step is pushed only when the snapshots differ; an unchanged file adds
            // nothing to the history.
            if (!ProjectFactory.CompareSections(before, after))
            {
                ViewModel.UndoManager.Push(new Normal_UserDefinedSection_Action(ViewModel, before, after));
            }
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window == null) return false;

                if (DataGrid == null)
                    DataGrid = DependencyFactory.GetFirstChildOfTypes<UserDefinedDataGrid>(Window);

                if (DataGrid == null) return false;

                ActionIndex = ViewModel?.Project == null
                    ? new List<int>()
                    : DataGrid?.SelectedItems.Cast<UserDefined_Section>().Select(item => ViewModel.Project.UserDefinedSection.Items.IndexOf(item)).Where(index => index != -1).ToList();

                // Enabled only for exactly one selected, non-virtual section whose file exists.
                // The count test comes first, so ActionIndex[0] is read only when one index is
                // present.
                return ActionIndex.Count == 1 &&
                    File.Exists(ViewModel?.Project?.UserDefinedSection.Items[ActionIndex[0]].Path.Value) &&
                    DataGrid.SelectedItems.Cast<UserDefined_Section>()
                    .All(section => !section.IsVirtualPath);
            }
            catch
            {
                return false;
            }
        }
    }
}
