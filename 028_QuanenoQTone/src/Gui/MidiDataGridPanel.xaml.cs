/*
 * Extends NY2DataGrid into a grid of MIDI sections that lets rows be reordered by dragging, adds
 * MIDI files dropped from outside, and steps a row's play tempo with Shift+Up/Down. A single left
 * press on a Grid element sets _isLock. OnMouseMove then starts a blocking DoDragDrop from the
 * current row. OnDrop on the target row stores that row's item in _targetItem, so once DoDragDrop
 * returns Move, ModifyMidiSectionCommand receives Tag, the target item and the dragged item.
 * Committed edits also clear step references to sections whose path became empty.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using Quaneno.QTone.Command;
using Quaneno.QTone.Core;
using Quaneno.QTone.Factory;
using System.Collections.ObjectModel;

namespace Quaneno.QTone.Gui {
    /// <summary>
    /// MidiDataGridPanel.xaml の相互作用ロジック
    /// </summary>
    public partial class MidiDataGridPanel : NY2DataGrid {


        /// <summary>
        /// Row item under the drop point, written by OnDrop while DoDragDrop is still running and
        /// read in OnMouseMove after it returns; it is reset to null only after a move command
        /// runs.
        /// </summary>
        private Object _targetItem;
        /// <summary>
        /// Set by a single left press on a Grid element and cleared on a single-click release;
        /// OnMouseMove starts a drag only while it is true.
        /// </summary>
        private bool _isLock = false;                                           // ドロップ

        public MidiDataGridPanel() {
            this.InitializeComponent();
            this.ColumnHeaderHeight = 24;
            this.RowHeight = 24;
            this.DataContextChanged += this.DataContext_Changed;
            // Required for the drag and drop overrides below to receive both internal row drags
            // and external file drops.
            this.AllowDrop = true;
        }


        protected override void OnPreviewMouseDown(System.Windows.Input.MouseButtonEventArgs e) {
            base.OnPreviewMouseDown(e);
            // ClickCount == 1 keeps double clicks, which WPF reports with ClickCount 2, from
            // arming a drag.
            if (e.ChangedButton == MouseButton.Left
                && e.ButtonState == MouseButtonState.Pressed 
                && e.ClickCount == 1
                && e.OriginalSource is Grid
            ) {
                _isLock = true;
            }
        }
        protected override void OnPreviewMouseUp(System.Windows.Input.MouseButtonEventArgs e) {
            base.OnPreviewMouseUp(e);
            if (e.ChangedButton == MouseButton.Left
                && e.ButtonState == MouseButtonState.Released
                && e.ClickCount == 1
            ) {
                _isLock = false;
            }
        }
        protected override void OnMouseMove(MouseEventArgs e) {

            if (e.LeftButton != MouseButtonState.Pressed) {
                return;
            }
            if (!this._isLock) return;

            if (this.CurrentItem == null) {
                return;
            }

            // The cell at the current item's row index and current column; no drag starts while it
            // is in edit mode, so mouse moves inside an editing cell stay with the editor.
            var cell = this.GetCell(this.Items.IndexOf(this.CurrentItem), this.CurrentCell.Column.DisplayIndex);
            if (cell == null) {
                return;
            }
            if (cell.IsEditing) {
                return;
            }

            // ContainerFromItem returns null when no row container has been generated for the
            // item, and then no drag starts.
            var row = (DataGridRow)this.ItemContainerGenerator.ContainerFromItem(CurrentItem);
            if (row == null) {
                return;
            }
            // DoDragDrop blocks until the drop ends, and OnDrop sets _targetItem and the Move
            // effect during that time, so both can be read as soon as the call returns.
            var effect =DragDrop.DoDragDrop(row, this.CurrentItem, DragDropEffects.Move);
            // Dropping a row onto itself gives a target equal to CurrentItem, and nothing is
            // moved.
            if (
                DragDropEffects.Move == effect
                && this._targetItem != null 
                && !this._targetItem.Equals(this.CurrentItem)
            ) {
                // Any pending edit is cancelled before the command receives the Tag, the target
                // item and the dragged item.
                this.CancelEdit();
                var command = new ModifyMidiSectionCommand();
                command.Execute(new object[] { this.Tag, this._targetItem, this.CurrentItem });
                this._targetItem = null;
                this._isLock = false;
            }
            // Base handling runs only when none of the early returns above was taken.
            base.OnMouseMove(e);
        }
        /// <summary>
        /// Marks the event handled and sets no-drop when the pointer is not over a DataGridRow;
        /// over a row, the incoming effect is left as it is.
        /// </summary>
        private void OnCheckDropTarget(DragEventArgs e) {
            var treeViewItem = DependencyFactory.FindVisualParent<DataGridRow>(e.OriginalSource as UIElement);
            if (treeViewItem == null) {
                e.Effects = DragDropEffects.None;
            }
            e.Handled = true;
        }
        protected override void OnDragEnter(DragEventArgs e) {
            this.OnCheckDropTarget(e);
            base.OnDragEnter(e);
            // Runs after the row check and replaces its effect: on entering, the effect is Copy
            // when the data carries a file list and None otherwise.
            e.Effects = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }
        protected override void OnDragOver(DragEventArgs e) {
            this.OnCheckDropTarget(e);
            base.OnDragOver(e);
        }
        protected override void OnDragLeave(DragEventArgs e) {
            this.OnCheckDropTarget(e);
            base.OnDragLeave(e);
        }
        protected override void OnDrop(DragEventArgs e) {
            // External files come first: any non-empty file list goes to AddMidiFilesCommand with
            // the view model, and no row target is recorded.
            var files = e.Data.GetData(DataFormats.FileDrop, false) as string[];
            if (files != null && files.Length >= 1) {
                new AddMidiFilesCommand(this.DataContext as ViewModel, files).Execute(this);
                base.OnDrop(e);
                return;
            }

            // For an internal row drag, the effect stays None unless a row is found under the drop
            // point.
            e.Effects = DragDropEffects.None;
            e.Handled = true;

            var row = DependencyFactory.FindVisualParent<DataGridRow>(e.OriginalSource as UIElement);
            if (row == null) {
                return;
            }
            // The row's DataContext is the item it shows, which OnMouseMove compares with the
            // dragged item.
            this._targetItem = row.DataContext;
            e.Effects = DragDropEffects.Move;
            base.OnDrop(e);
        }
        protected override void OnSpecialCellEditEnding(DataGridEditAction editAction, object config) {
            // 参照している Step の MidiFile オプションの値をクリアする
            if (editAction != DataGridEditAction.Commit) {
                return;
            }

            // Runs only when ItemsSource is an ObservableCollection<NY2Section>; any other source
            // skips the cleanup.
            var sections = this.ItemsSource as ObservableCollection<NY2Section>;
            if (sections != null) {
                // The query is lazy, so the cast of Tag to QToneProject happens during the foreach
                // below, and a null Tag yields no steps. Steps in every table of Sentences.Items
                // are matched by Label: if section "A" has its path cleared, each step whose
                // Section has label "A" gets Section set to null.
                var removedSection = sections.OfType<NY2MidiSection>()
                    .Where(section => section.Path.Value == string.Empty)
                    .Select(section => new { section = section, qToneProject = (QToneProject)this.Tag })
                    .Where(d => d.qToneProject != null)
                    .SelectMany(d => d.qToneProject.Sentences.Items.SelectMany(table => table.Value.Where(step => step.Section.Value != null && step.Section.Value.Label == d.section.Label)), (d, step) => step);
                foreach (var step in removedSection) {
                    step.Section.Value = null;
                }
            }
        }

        protected override void DataGridGotFocus(object sender, RoutedEventArgs e) {

            // keys belongs to the base grid; Shift+Down moves PlayTempo to the next entry and
            // Shift+Up to the previous one, and both skip the edit handling below.
            if (this.keys.Contains(Key.LeftShift) || this.keys.Contains(Key.RightShift)) {
                if (this.keys.Contains(Key.Down)) {
                    this.OnPreviewKeyChange(false, sender, e);
                    return;
                }
            }

            if (this.keys.Contains(Key.LeftShift) || this.keys.Contains(Key.RightShift)) {
                if (this.keys.Contains(Key.Up)) {
                    this.OnPreviewKeyChange(true, sender, e);
                    return;
                }
            }


            // Exact type check, so focus that lands on anything other than a DataGridCell itself
            // neither starts nor cancels an edit.
            if (e.OriginalSource.GetType() != typeof(DataGridCell)) {
                return;
            }
            var grid = (DataGrid)sender;
            var cell = (e.OriginalSource as DataGridCell);
            // Columns without a header are not edited here; focusing one cancels any open edit
            // instead.
            if (cell.Column.Header != null) {
                grid.BeginEdit(e);
            }
            else {
                this.CancelEdit();
            }

        }
        /// <summary>
        /// セルのキー入力の直前に呼ばれる
        /// </summary>
        /// <param name="up_down"></param>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnPreviewKeyChange(bool up_down, object sender, RoutedEventArgs e) {
            // Cancelled before any other check, so an open editor closes even when no tempo change
            // follows.
            this.CancelEdit();

            // CellContent を取得
            var grid = (DataGrid)sender;
            var viewModel = (ViewModel)grid.DataContext;
            var header = ((DataGridCell)e.OriginalSource).Column.Header;
            if (viewModel == null || header == null) {
                return;
            }

            // プレイテンポのスライド
            if((ColumnType)header == ColumnType.PlayTempo) {
                if (up_down) {
                    // The list is copied into an array so it can be walked from the end, finding
                    // the entry just before the current one.
                    var values = new KeyValuePair<PlayTempo, BaseOption<PlayTempo>>[((NY2MidiSection)grid.SelectedCells[0].Item).PlayTempo.List.Count];
                    ((NY2MidiSection)grid.SelectedCells[0].Item).PlayTempo.List.CopyTo(values, 0);
                    var foundCurrent = false;
                    for (int i = values.Length - 1; i >= 0; i--) {
                        if (foundCurrent) {
                            ((NY2MidiSection)grid.SelectedCells[0].Item).PlayTempo.Value = values[i].Key;
                            return;
                        }

                        if (values[i].Key == ((NY2MidiSection)grid.SelectedCells[0].Item).PlayTempo.Value) {
                            foundCurrent = true;
                        }
                    }
                } else {
                    var foundCurrent = false;
                    var cell = grid.SelectedCells[0];
                    foreach (var item in ((NY2MidiSection)cell.Item).PlayTempo.List) {
                        if (foundCurrent) {
                            ((NY2MidiSection)grid.SelectedCells[0].Item).PlayTempo.Value = item.Key;
                            return;
                        }

                        if (item.Key == ((NY2MidiSection)grid.SelectedCells[0].Item).PlayTempo.Value) {
                            foundCurrent = true;
                        }
                    }
                }
                // Other column types do nothing beyond the cancelled edit.
                return;
            }
        }
    }
}
