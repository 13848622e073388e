/*
 * Inserts a new sentence for each sentence that has a selected section. CanExecute maps each
 * selected section to the first row of its sentence and keeps each sentence only once. The step
 * indices of those first rows go into ActionIndex in descending order, and both the step and
 * sentence limits are checked. Execute inserts at each index with sentence index 0 and the final
 * flag set.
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

    public class InsertFilterSentenceCommand : AbstractFilterMenuItemCommand
    {

        public InsertFilterSentenceCommand(AudioFilterSettingViewModel viewModel) : base(MenuItemType.InsertFilterSentence, viewModel)
        { }

        internal List<int> ActionIndex { get; } = new List<int>();

        internal DataGrid DataGrid { get; private set; }

        internal Window Window { get; private set; }

        public override void Execute(object parameter)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                if (!this.CanExecute(parameter))
                    throw new Exception();

                DependencyFactory.CancelUiEdit(this.Window);
                Mouse.OverrideCursor = Cursors.Wait;

                // The highest indices are handled first, so the pending lower indices still point
                // at the same rows.
                foreach (int index in this.ActionIndex)
                    this.ViewModel.Sentences.InsertStep(this.ViewModel.Sentences[index].StepIndex, this.ViewModel.Sentences[index].SentenceNO, 0, true);
            }
            catch { }
            finally
            {
                Mouse.OverrideCursor = default(Cursor);
                this.ViewModel.AllowDrop = true;
            }
        }

        public override bool CanExecute(object parameter)
        {
            try
            {
                if (this.Window == null) this.Window = parameter as Window;
                if (this.DataGrid == null) this.DataGrid = parameter as DataGrid;
                if (this.Window != null && DataGrid == null)
                    this.DataGrid = DependencyFactory.GetFirstChildOfTypes<DataGrid>(this.Window);
                if (this.DataGrid != null && this.Window == null)
                    this.Window = Window.GetWindow(this.DataGrid);

                if (this.Window == null || this.DataGrid == null)
                    return SetEnabled(false);

                var sentenceList = new List<int>();
                this.ActionIndex.Clear();

                // Sections with StepIndex -1 are skipped. Each remaining section is replaced by
                // the row with SentenceIndex 0 and the same SentenceNO. Example: selected rows in
                // sentence 2 at steps 5 and 6, with sentence 2 starting at step 4, give
                // ActionIndex [4].
                if (this.ViewModel.SelectedItems?.Value != null && this.ViewModel.Sentences != null)
                    foreach (AudioFilterSection item in this.ViewModel.SelectedItems.Value.OfType<AudioFilterSection>().Where(item => item.StepIndex != -1).Select(item => this.ViewModel.Sentences?.FirstOrDefault(list => list.SentenceIndex == 0 && list.SentenceNO == item.SentenceNO)).Where(item => item != null))
                        if (!sentenceList.Contains(item.SentenceNO))
                        {
                            sentenceList.Add(item.SentenceNO);
                            this.ActionIndex.Add(item.StepIndex);
                        }

                this.ActionIndex.Sort();
                this.ActionIndex.Reverse();

                if (this.ActionIndex.Count == 0) return this.SetEnabled(false);


                // Both limits must hold: the current steps plus the new ones within MaxStepCount,
                // and the current sentences plus the new ones within MaxSentenceCount.
                return this.SetEnabled(this.ViewModel.Sentences.Count > 0 && this.ViewModel.Sentences?.Count + this.ActionIndex.Count <= this.ViewModel.Sentences?.MaxStepCount && this.ViewModel.Sentences?.SentenceCount + this.ActionIndex.Count <= this.ViewModel.Sentences?.MaxSentenceCount && this.ActionIndex.Count > 0);
            }
            catch
            {
                return this.SetEnabled(false);
            }
        }
    }
}
