/*
 * A data grid of voice sections that handles two kinds of drop: file names dragged in from outside
 * become voices through AddVoiceFilesCommand, and a row dragged within the grid is moved with
 * ModifyVoiceSectionCommand. Row dragging runs in a fixed order: a single left press on a Grid
 * sets _isLock, OnMouseMove starts a synchronous DoDragDrop, OnDrop records the row under the
 * pointer in _targetItem, and the move runs once DoDragDrop returns Move. On a committed edit,
 * sentence steps that refer to voice sections with an empty path and zero mute lose that
 * reference, and a change in the last row's mute adds a voice. Shift+Up and Shift+Down on a
 * focused PlaySpeed or Factor cell move that value through its option list.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Quaneno.QTone.Command;
using Quaneno.QTone.Core;
using Quaneno.QTone.Factory;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using Quaneno.Core;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// VoiceDataGridPanel.xaml の相互作用ロジック
    /// </summary>
    public partial class VoiceDataGridPanel : NY2DataGrid, IMuteDataGrid
    {
        /// <summary>
        /// Row item under the pointer at drop time, set by OnDrop while DoDragDrop is still running
        /// and read by OnMouseMove after it returns.
        /// </summary>
        object _targetItem;
        /// <summary>
        /// Drag arm flag: set by a single left press on a Grid and cleared on left release or after
        /// a completed move, so a drag starts only from a deliberate press.
        /// </summary>
        bool _isLock;

        public VoiceDataGridPanel()
        {
            InitializeComponent();

            ColumnHeaderHeight = 24d;
            RowHeight = 24d;
            DataContextChanged += DataContext_Changed;
            AllowDrop = true;
        }

        /// <summary>
        /// Mute value of the last row when editing began or when a voice was last added; a
        /// committed edit compares against it to decide whether to add a voice.
        /// </summary>
        public int MuteLength { get; private set; }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);

            // Only a single left-button press whose original source is a Grid arms the drag, so
            // double clicks and presses on other elements do not start one.
            if ((e.ChangedButton == MouseButton.Left) && (e.ButtonState == MouseButtonState.Pressed) &&
                (e.ClickCount == 1) && e.OriginalSource is Grid)
            {
                _isLock = true;
            }
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);

            if ((e.ChangedButton == MouseButton.Left) && (e.ButtonState == MouseButtonState.Released) && e.ClickCount == 1)
            {
                _isLock = false;
            }
        }

        /// <summary>
        /// Starts an internal row drag for CurrentItem and completes the move after the drop.
        /// DoDragDrop blocks until the drop finishes, so by the time it returns, OnDrop has already
        /// filled _targetItem.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed || !_isLock) return;

            if (CurrentItem == null || !Items.Contains(CurrentItem)) return;

            // The cell is located from the item's index and the current column's display index; a
            // drag is never started from a cell that is being edited.
            var cell = GetCell(Items.IndexOf(CurrentItem), CurrentCell.Column.DisplayIndex);
            if (cell == null) return;

            if (cell.IsEditing) return;

            // ContainerFromItem returns null when no row container has been generated for the
            // item, and in that case no drag starts.
            var row = (DataGridRow)ItemContainerGenerator.ContainerFromItem(CurrentItem);
            if (row == null) return;

            if (DragDrop.DoDragDrop(row, CurrentItem, DragDropEffects.Move) == DragDropEffects.Move)
            {
                // A move runs only for a real target that is a different item. Dropping on the
                // same row, or outside any row, leaves _isLock set until the mouse is released.
                if ((_targetItem != null) && (!_targetItem.Equals(CurrentItem)))
                {
                    CancelEdit();
                    // The command receives the project from Tag, the drop target and the dragged
                    // item, in that order.
                    new ModifyVoiceSectionCommand().Execute(new object[] { Tag, _targetItem, CurrentItem });

                    _targetItem = null;
                    _isLock = false;
                }
            }

            base.OnMouseMove(e);
        }

        #region DRAG & DROP

        /// <summary>
        /// Marks the event as handled, and sets the effect to None when the original source has no
        /// DataGridRow returned by FindVisualParent.
        /// </summary>
        private void OnCheckDropTarget(DragEventArgs e)
        {
            var source = e.OriginalSource as UIElement;

            if (source.FindVisualParent<DataGridRow>() == null)
            {
                e.Effects = DragDropEffects.None;
            }

            e.Handled = true;
        }


        protected override void OnDragEnter(DragEventArgs e)
        {
            OnCheckDropTarget(e);

            base.OnDragEnter(e);

            // After the row check and the base handler, the effect entering the grid is set again
            // from the data alone: Copy when file names are offered, None otherwise.
            e.Effects = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            OnCheckDropTarget(e);

            base.OnDragOver(e);
        }

        protected override void OnDragLeave(DragEventArgs e)
        {
            OnCheckDropTarget(e);

            base.OnDragLeave(e);
        }

        protected override void OnDrop(DragEventArgs e)
        {
            // File drops are checked first. One or more file names hand the whole array to
            // AddVoiceFilesCommand and skip the row-move logic.
            var files = e.Data.GetData(DataFormats.FileDrop, false) as string[];
            if ((files != null) && (files.Length >= 1))
            {
                new AddVoiceFilesCommand(DataContext as ViewModel, files).Execute(this);
                base.OnDrop(e);
                return;
            }

            // For an internal drag the effect defaults to None and becomes Move only when a row is
            // found under the pointer, which is the result OnMouseMove checks.
            e.Effects = DragDropEffects.None;
            e.Handled = true;

            var source = e.OriginalSource as UIElement;

            var row = source.FindVisualParent<DataGridRow>();

            if (row == null)
            {
                return;
            }

            // The row's DataContext is its bound item, which OnMouseMove later passes on as the
            // move target.
            _targetItem = row.DataContext;
            e.Effects = DragDropEffects.Move;

            base.OnDrop(e);
        }

        #endregion

        protected override void OnSpecialCellEditEnding(DataGridEditAction editAction, object config)
        {

            // Cancelled edits change nothing; only a commit runs the cleanup and the mute check.
            if (editAction != DataGridEditAction.Commit) return;

            var list = ItemsSource as ObservableCollection<NY2Section>;

            if (list != null)
            {
                // For each voice section with an empty path and zero mute, searches every step in
                // every table of the project's Sentences for steps whose section has the same
                // label. For example, a section labelled A with Path "" and Mute 0 clears every
                // step that points to A. Nothing happens when Tag yields a null project.
                foreach (var step in from section in list.OfType<NY2VoiceSection>()
                                     where section.Path.Value == string.Empty && section.Mute.Value == 0
                                     select new { section, qToneProject = (QToneProject)Tag }
                                         into d
                                         where d.qToneProject != null
                                         from table in d.qToneProject.Sentences.Items
                                         from step in table.Value
                                         where step.Section.Value != null &&
                                             step.Section.Value.Label == d.section.Label
                                         select step)
                {
                    step.Section.Value = null;
                }
            }

            // The config's MuteLength is used when it is supplied; otherwise the stored baseline
            // is used.
            var dg = config as CellEditEndingConfig;
            var sec = list?.Count > 0 ? list[list.Count - 1] as NY2VoiceSection : null;

            // Example: the baseline is 0 from OnCanExecuteBeginEdit and the last row's mute is
            // committed as 5. Since 0 != 5, a voice is added and the baseline becomes 5, so
            // committing again with 5 adds nothing.
            if ((sec != null) && ((dg?.MuteLength ?? MuteLength) != sec.Mute.Value))
            {
                new AddVoiceCommand(DataContext as ViewModel).Execute(this);
                MuteLength = sec.Mute.Value;
            }
        }

        /// <summary>
        /// Records the last row's mute before editing starts, so OnSpecialCellEditEnding can detect
        /// a change. An empty list, or a last item that is not an NY2VoiceSection, keeps the
        /// previous value.
        /// </summary>
        protected override void OnCanExecuteBeginEdit(CanExecuteRoutedEventArgs e)
        {
            base.OnCanExecuteBeginEdit(e);

            var list = ItemsSource as ObservableCollection<NY2Section>;
            if (list != null && list.Count > 0)
            {
                var sec = list[list.Count - 1] as NY2VoiceSection;
                if (sec != null)
                {
                    MuteLength = sec.Mute.Value;
                }
            }
        }

        /// <summary>
        /// Shift with Down steps forward in the focused cell's option list, and Shift with Up steps
        /// backward. This is checked against the keys held in the base class before any normal
        /// focus handling.
        /// </summary>
        protected override void DataGridGotFocus(object sender, RoutedEventArgs e)
        {
            if (keys.Contains(Key.LeftShift) || keys.Contains(Key.RightShift))
            {
                if (keys.Contains(Key.Down))
                {
                    OnPreviewKeyChange(false, sender, e);
                    return;
                }
            }
            if (keys.Contains(Key.LeftShift) || keys.Contains(Key.RightShift))
            {
                if (keys.Contains(Key.Up))
                {
                    OnPreviewKeyChange(true, sender, e);
                    return;
                }
            }

            // Without those key combinations, only a focused DataGridCell is handled: a column
            // with a header starts editing, and one without a header cancels the edit.
            if (e.OriginalSource.GetType() != typeof(DataGridCell))
            {
                return;
            }

            var nyData = (DataGrid)sender;
            var cell = (DataGridCell)e.OriginalSource;

            if (cell.Column.Header != null)
            {
                nyData.BeginEdit(e);
            }
            else
            {
                CancelEdit();
            }
        }

        /// <summary>
        /// Moves the selected row's PlaySpeed or Factor value to the neighbouring key in its option
        /// list. Up (true) walks the list backwards and takes the entry before the current one;
        /// down takes the entry after it. With keys A,B,C and current B, up gives A and down gives
        /// C. At either end of the list, or when the current value is not in the list, nothing
        /// changes.
        /// </summary>
        protected override void OnPreviewKeyChange(bool up_down, object sender, RoutedEventArgs e)
        {

            // Any edit in progress is cancelled before the value is changed directly on the item.
            CancelEdit();

            var nyData = (DataGrid)sender;
            ViewModel model = (ViewModel)nyData.DataContext;
            object header = ((DataGridCell)e.OriginalSource).Column.Header;

            if ((model == null) || header == null) return;

            // The column header holds a ColumnType, and that value picks which option list to
            // walk.
            var type = (ColumnType)header;

            switch (type)
            {
                case ColumnType.PlaySpeed:
                    if (up_down)
                    {
                        var lists = ((ListRuleOption<PlaySpeed>)((NY2VoiceSection)nyData.SelectedCells[0].Item).PlaySpeed).List.
                            ToArray();

                        var foundCurrent = false;

                        // Reverse scan: the first match sets foundCurrent, and the next entry
                        // visited (the lower index) is assigned.
                        for (var h = lists.Length - 1; h >= 0; h--)
                        {
                            if (foundCurrent)
                            {
                                ((NY2VoiceSection)nyData.SelectedCells[0].Item).PlaySpeed.Value = lists[h].Key;
                                return;
                            }

                            if (lists[h].Key == ((NY2VoiceSection)nyData.SelectedCells[0].Item).PlaySpeed.Value)
                            {
                                foundCurrent = true;
                            }
                        }
                    }
                    else
                    {
                        var foundCurrent = false;
                        var cell = nyData.SelectedCells[0];

                        // Forward scan over the same list: the entry after the match is assigned.
                        foreach (var col in ((ListRuleOption<PlaySpeed>)((NY2VoiceSection)cell.Item).PlaySpeed).List)
                        {
                            if (foundCurrent)
                            {
                                ((NY2VoiceSection)nyData.SelectedCells[0].Item).PlaySpeed.Value = col.Key;
                                return;
                            }

                            if (col.Key == ((NY2VoiceSection)nyData.SelectedCells[0].Item).PlaySpeed.Value)
                            {
                                foundCurrent = true;
                            }
                        }
                    }

                    break;

                case ColumnType.Factor:
                    if (up_down)
                    {
                        var factors = ((ListRuleOption<VoiceEncodingFactor>)((NY2VoiceSection)nyData.SelectedCells[0].Item).Factor).List;
                        // The factor entries are copied into key/value tuples so the list can be
                        // indexed from its end, as in the PlaySpeed case.
                        var lists = factors.Select(factor => Tuple.Create(factor.Key, factor.Value)).ToArray();

                        var foundCurrent = false;

                        for (var h = lists.Length - 1; h >= 0; h--)
                        {
                            if (foundCurrent)
                            {
                                ((NY2VoiceSection)nyData.SelectedCells[0].Item).Factor.Value = lists[h].Item1;
                                return;
                            }

                            if (lists[h].Item1 == ((NY2VoiceSection)nyData.SelectedCells[0].Item).Factor.Value)
                            {
                                foundCurrent = true;
                            }
                        }
                    }
                    else
                    {
                        var foundCurrent = false;
                        var cell = nyData.SelectedCells[0];

                        // Forward scan for down: the factor key that follows the current value is
                        // assigned.
                        foreach (var col in ((ListRuleOption<VoiceEncodingFactor>)((NY2VoiceSection)cell.Item).Factor).List)
                        {
                            if (foundCurrent)
                            {
                                ((NY2VoiceSection)nyData.SelectedCells[0].Item).Factor.Value = col.Key;
                                return;
                            }

                            if (col.Key == ((NY2VoiceSection)nyData.SelectedCells[0].Item).Factor.Value)
                            {
                                foundCurrent = true;
                            }
                        }
                    }

                    break;

            }
        }
    }
}
