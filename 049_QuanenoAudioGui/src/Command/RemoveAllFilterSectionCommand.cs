/*
 * Clears all filter sections from the view model as a menu command. CanExecute finds and caches
 * the hosting window and its first DataGrid, and enables the command only when both exist and at
 * least one section is present. Execute re-runs that check, cancels any pending UI edit, then
 * removes every section with drag-and-drop off and the wait cursor shown.
 */
namespace Quaneno.Audio.Gui.Command
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Quaneno.Audio.Gui.Core;
    using Quaneno.Audio.Gui.Factory;

    public class RemoveAllFilterSectionCommand : AbstractFilterMenuItemCommand
    {
        public RemoveAllFilterSectionCommand(FilterSettingViewModel viewModel) : base(MenuItemType.RemoveAllFilterSection, viewModel)
        {
        }

        internal DataGrid DataGrid
        {
            get;
            private set;
        }

        internal Window Window
        {
            get;
            private set;
        }

        public override void Execute(object parameter)
        {
            try
            {
                this.ViewModel.AllowDrop = false;
                // A refused check is thrown into the empty catch, so the command silently does
                // nothing while the finally block still restores state.
                if (!this.CanExecute(parameter)) throw new Exception();
                DependencyFactory.CancelUiEdit(this.Window);
                Mouse.OverrideCursor = Cursors.Wait;
                List<int> indexes = this.ViewModel.Sections.Items.Select(section => section.Index).ToList();
                // Removing from the highest index down keeps the remaining indexes valid; for
                // indexes 0, 1, 2 the removals run 2, 1, 0.
                indexes.Sort();
                indexes.Reverse();
                foreach (int actionIndex in indexes)
                {
                    this.ViewModel.Sections.RemoveAt(actionIndex);
                }
            }
            catch
            {
            }
            finally
            {
                // Runs on success, on a refused check and on any failure, so dropping and the
                // normal cursor are always restored.
                this.ViewModel.AllowDrop = true;
                Mouse.OverrideCursor = null;
            }
        }

        public override bool CanExecute(object parameter)
        {
            try
            {
                if(this.Window == null)
                {
                    this.Window = parameter as Window;
                }

                DependencyObject source = parameter as DependencyObject;

                if (source == null && this.Window == null)
                {
                    return this.SetEnabled(false);
                }

                // A Window is also a DependencyObject, so any element passed in replaces the
                // cached window with the one that hosts it.
                if (source != null)
                {
                    this.Window = Window.GetWindow(source);
                }

                if(this.Window == null)
                {
                    return this.SetEnabled(false);
                }

                if (this.DataGrid == null)
                {
                    this.DataGrid = DependencyFactory.GetFirstChildOfTypes<DataGrid>(this.Window);
                }

                if (this.DataGrid == null)
                {
                    return this.SetEnabled(false);
                }

                return this.SetEnabled(this.ViewModel.Sections.Items.Count > 0);
            }
            catch 
            {
                return this.SetEnabled(false);
            }
        }
    }
}
