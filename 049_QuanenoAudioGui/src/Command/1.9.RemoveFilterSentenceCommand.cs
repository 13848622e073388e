/*
 * Removes whole sentences: every step that shares a sentence number with any selected section.
 * CanExecute accepts the window or the grid, derives the other and caches both. It enables the
 * command when there are steps and a non-empty selection.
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
    public class RemoveFilterSentenceCommand : AbstractFilterMenuItemCommand
    {

        public RemoveFilterSentenceCommand(AudioFilterSettingViewModel viewModel) : base(MenuItemType.RemoveFilterSentence, viewModel)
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

                List<int> sentence = new List<int>();
                List<int> actionIndex = new List<int>();

                // First the distinct sentence numbers of the selection are gathered, then every
                // row in any of those sentences. Example: selected rows in sentences 1 and 3 cause
                // every step of sentences 1 and 3 to be removed.
                if (this.ViewModel.SelectedItems?.Value != null)
                {
                    foreach (AudioFilterSection item in this.ViewModel.SelectedItems.Value.OfType<AudioFilterSection>())
                        if (!sentence.Contains(item.SentenceNO))
                            sentence.Add(item.SentenceNO);

                    actionIndex = this.ViewModel.Sentences.Where(item => sentence.Contains(item.SentenceNO)).Select(item => item.StepIndex).ToList();
                }

                // Descending order removes the higher steps first, so each pending index lies
                // below those already removed.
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
                if (this.DataGrid == null) this.DataGrid = parameter as DataGrid;
                if (this.Window != null && this.DataGrid == null)
                    this.DataGrid = DependencyFactory.GetFirstChildOfTypes<DataGrid>(this.Window);
                if (this.DataGrid != null && this.Window == null)
                    this.Window = Window.GetWindow(this.DataGrid);

                if (this.Window == null || this.DataGrid == null)
                    return SetEnabled(false);

                // The same enabling rule as for removing single sections.
                return this.SetEnabled(this.ViewModel.Sentences?.Count > 0 && this.ViewModel.SelectedItems?.Value?.Count > 0);
            }
            catch
            {
                return this.SetEnabled(false);
            }
        }
    }
}
