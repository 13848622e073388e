/*
 * Removes every step of every sentence. Execute collects all step indices, sorts them in
 * descending order and removes them one by one. CanExecute finds the window from whatever element
 * is passed in and caches the first DataGrid in it. The command is enabled while at least one step
 * exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Properties;

namespace Quaneno.Audio.Gui.Command
{

    public class RemoveAllFilterSentenceCommand : AbstractFilterMenuItemCommand
    {

        public RemoveAllFilterSentenceCommand(AudioFilterSettingViewModel viewModel) : base(MenuItemType.RemoveAllFilterSentence, viewModel)
        {
        }


        internal DataGrid DataGrid { get; private set; }

        internal Window Window { get; private set; }

        public override void Execute(object parameter)
        {
            try
            {
                this.ViewModel.AllowDrop = false;

                if (!this.CanExecute(parameter))
                    throw new Exception();

                DependencyFactory.CancelUiEdit(this.Window);
                Mouse.OverrideCursor = Cursors.Wait;

                // Removing from the highest index down means each pending index lies below every
                // index already removed.
                List<int> actionIndex = this.ViewModel.Sentences.Select(section => section.StepIndex).ToList();
                actionIndex.Sort();
                actionIndex.Reverse();

                foreach (int index in actionIndex)
                    this.ViewModel.Sentences.RemoveStep(index);

            }
            catch { }
            finally
            {
                this.ViewModel.AllowDrop = true;
                Mouse.OverrideCursor = default(Cursor);
            }
        }

        public override bool CanExecute(object parameter)
        {
            try
            {
                if (this.Window == null) this.Window = parameter as Window;
                if ((parameter as DependencyObject) == null && this.Window == null) return this.SetEnabled(false);
                // Unlike the other commands, this one resolves the window again from any element
                // passed in. When the element is the window itself, GetWindow returns that same
                // window.
                if ((parameter as DependencyObject) != null)
                    this.Window = Window.GetWindow(parameter as DependencyObject);

                if (this.Window == null) return this.SetEnabled(false);

                if (this.DataGrid == null) this.DataGrid = DependencyFactory.GetFirstChildOfTypes<DataGrid>(this.Window);
                if (this.DataGrid == null) return this.SetEnabled(false);

                return this.SetEnabled(this.ViewModel.Sentences?.Count > 0);
            }
            catch
            {
                return this.SetEnabled(false);
            }
        }
    }
}
