/*
 * Shows voice sections as an editable grid. In it, a dragged row can be moved onto another row,
 * dropped files are imported, and Factor or PlaySpeed cells can be stepped with Shift plus an
 * arrow key. A single left press on a Grid element sets _isLock. OnMouseMove then starts a move
 * drag of the current row, and OnDrop stores the row under the pointer in _targetItem. When
 * DoDragDrop returns Move, that pair goes to ModifyVoiceSectionCommand. MuteLength is read from
 * the last section when editing may begin and checked when a commit ends, so a changed trailing
 * mute runs AddVoiceCommand.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Command;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Factory;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// Interaction logic for VoiceDataGridPanel.xaml
    /// </summary>
    public partial class VoiceDataGridPanel : NY3DataGrid, IMuteDataGrid
    {
        /// <summary>
        /// The last section's mute value, read when editing may begin or after an add.
        /// OnSpecialCellEditEnding compares against it to decide whether AddVoiceCommand runs.
        /// </summary>
        public int MuteLength { get; private set; }
        /// <summary>
        /// The data item of the row a move drag was dropped on. OnDrop sets it, and OnMouseMove
        /// reads and clears it after DoDragDrop returns.
        /// </summary>
        private object _targetItem;

        /// <summary>
        /// Set by a single left press on a Grid element and cleared on release or after a finished
        /// move. OnMouseMove starts no drag while it is false.
        /// </summary>
        private bool _isLock;

        public VoiceDataGridPanel()
        {
            this.InitializeComponent();

            this.ColumnHeaderHeight = 24;
            this.RowHeight = 24;
            this.DataContextChanged += this.DataContext_Changed;
            // Without AllowDrop the drag and drop overrides below are not raised for drops onto
            // this grid.
            this.AllowDrop =true;
        }


        //자신 처리용
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);

            if (e.ChangedButton != MouseButton.Left || e.ButtonState != MouseButtonState.Pressed || e.ClickCount != 1)
            {
                return;
            }

            // Only presses whose original source is exactly a Grid set the lock. Presses on other
            // element types leave it off.
            if (!(e.OriginalSource is Grid))
            {
                return;
            }

            this._isLock = true;
        }

        //상속 처리용
        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);

            if (e.ChangedButton != MouseButton.Left || e.ButtonState != MouseButtonState.Released || e.ClickCount != 1)
            {
                return;
            }

            this._isLock = false;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed || !this._isLock)
            {
                return;
            }

            if (this.CurrentItem == null)
            {
                return;
            }

            DataGridCell cell = null;
            // Any exception from GetCell is swallowed and handled like a missing cell, so the move
            // ends quietly.
            try { cell = GetCell(this.Items.IndexOf(this.CurrentItem), this.CurrentCell.Column.DisplayIndex); }
            catch { }

            if (cell == null)
            {
                return;
            }

            // No drag starts while the current cell is being edited.
            if (cell.IsEditing)
            {
                return;
            }

            DataGridRow row = (DataGridRow)this.ItemContainerGenerator.ContainerFromItem(this.CurrentItem);

            if (row == null)
            {
                return;
            }

            DragDropEffects dde = DragDropEffects.Move;
            // DoDragDrop blocks until the drop finishes, so when it returns, OnDrop has already
            // stored _targetItem for a drop onto a row.
            if (DragDrop.DoDragDrop(row, this.CurrentItem, dde) == DragDropEffects.Move)
            {
                if (this._targetItem != null)
                {
                    // Dropping a row onto itself does nothing. Otherwise the command gets the
                    // project in Tag, then the drop target, then the dragged item.
                    if (!this._targetItem.Equals(this.CurrentItem))
                    {
                        this.CancelEdit();
                        new ModifyVoiceSectionCommand().Execute(new object[] { this.Tag, this._targetItem, this.CurrentItem });
                        this._targetItem = null;
                        this._isLock = false;
                    }
                }
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Marks the event handled, and when the pointer is not inside a DataGridRow it allows no
        /// drop effect.
        /// </summary>
        private void OnCheckDropTarget(DragEventArgs e)
        {
            DataGridRow tvitem = DependencyFactory.FindVisualParent<DataGridRow>(e.OriginalSource as UIElement);
            if (tvitem == null)
            {
                e.Effects = DragDropEffects.None;
            }
            e.Handled = true;
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            this.OnCheckDropTarget(e);
            base.OnDragEnter(e);

            // On entry this replaces the row check: file drops show Copy and anything else shows
            // None.
            e.Effects = (e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            this.OnCheckDropTarget(e);
            base.OnDragOver(e);
        }

        protected override void OnDragLeave(DragEventArgs e)
        {
            this.OnCheckDropTarget(e);
            base.OnDragLeave(e);
        }

        protected override void OnDrop(DragEventArgs e)
        {
            // A file drop gives an array of paths. One or more paths go to AddVoiceFilesCommand
            // with the view model, and the row move logic is skipped.
            var files = e.Data.GetData(DataFormats.FileDrop, false) as string[];

            if (files != null && files.Length >= 1)
            {
                new AddVoiceFilesCommand(this.DataContext as ViewModel, files).Execute(this);
                base.OnDrop(e);
                return;
            }

            //파일드랍이 아닐 경우는 처리하지 않음.
            e.Effects = DragDropEffects.None;
            e.Handled = true;

            DataGridRow tvitem = DependencyFactory.FindVisualParent<DataGridRow>(e.OriginalSource as UIElement);

            if (tvitem == null)
            {
                return;
            }

            // Stores the target row's item for OnMouseMove. Reporting Move makes DoDragDrop return
            // Move, so the reorder runs.
            this._targetItem = tvitem.DataContext;
            e.Effects = DragDropEffects.Move;

            base.OnDrop(e);
        }

        protected override void OnSpecialCellEditEnding(System.Windows.Controls.DataGridEditAction editAction, object config)
        {
            // Cancelled edits change nothing.
            if (editAction != DataGridEditAction.Commit)
            {
                return;
            }

            var QSpeeechSections = this.ItemsSource as ObservableCollection<NY3Section>;

            //Check virtual
            if (QSpeeechSections != null)
            {
                // Sections with an empty path and a mute of 0 count as virtual. Every step in the
                // project's sentences whose Section has the same Label as one of them is detached.
                // A null Tag casts to null and yields no steps, while a Tag of another type makes
                // the cast throw.
                var removeTargetSteps = from section in QSpeeechSections
                                        where section.Path.Value == String.Empty &&
                                        section.Mute.Value == 0
                                        select new { section, project = (QSpeechProject)this.Tag }
                                         into d
                                        where d.project != null
                                        from table in d.project.Sentences.Items
                                        from step in table.Value.Where((step) => step.Section.Value != null && step.Section.Value.Label == d.section.Label)
                                        select step;

                foreach (var step in removeTargetSteps)
                {
                    step.Section.Value = null;
                }
            }

            var editEndingConfig = config as CellEditEndingConfig;

            //Check add
            if (QSpeeechSections != null && QSpeeechSections.Count > 0)
            {
                // The config's mute length, or MuteLength when there is no config, is compared to
                // the last section's mute. For example, with a baseline of 0 and a committed last
                // mute of 500, AddVoiceCommand runs and MuteLength becomes the mute of whichever
                // section is last afterwards.
                if ((editEndingConfig?.MuteLength ?? this.MuteLength) != QSpeeechSections[QSpeeechSections.Count - 1].Mute.Value)
                {
                    new AddVoiceCommand(this.DataContext as ViewModel).Execute(this);
                    MuteLength = QSpeeechSections[QSpeeechSections.Count - 1].Mute.Value;
                }
            }
        }

        protected override void OnCanExecuteBeginEdit(CanExecuteRoutedEventArgs e)
        {
            base.OnCanExecuteBeginEdit(e);

            var QSpeeechSections = this.ItemsSource as ObservableCollection<NY3Section>;

            //MuteLength Bind
            if (QSpeeechSections != null && QSpeeechSections.Count > 0)
            {
                // Stores the baseline that the next committed edit is compared against.
                MuteLength = QSpeeechSections[QSpeeechSections.Count - 1].Mute.Value;
            }
        }

        //Focusing 됬을때 신호가 온다.
        protected override void DataGridGotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // With Shift held, Down steps the cell to the next option and Up to the previous one,
            // without entering edit mode.
            if (keys.Contains(Key.LeftShift) || keys.Contains(Key.RightShift))
                if (keys.Contains(Key.Down)) { OnPreviewKeyChange(false, sender, e); return; }

            if (keys.Contains(Key.LeftShift) || keys.Contains(Key.RightShift))
                if (keys.Contains(Key.Up)) { OnPreviewKeyChange(true, sender, e); return; }

            // An exact type check, so only a DataGridCell itself passes and derived cell types do
            // not.
            if (e.OriginalSource.GetType() != typeof(DataGridCell))
                return;

            var grd = (DataGrid)sender;
            // Cells in columns without a header are never edited. The header is also read as a
            // ColumnType in OnPreviewKeyChange.
            if (((DataGridCell)e.OriginalSource).Column.Header != null)
            {
                grd.BeginEdit(e);
            }
            else
            {
                this.CancelEdit();
            }
        }

        //KeyEvent pass 처리.
        protected override void OnPreviewKeyChange(bool up_down, object sender, System.Windows.RoutedEventArgs e)
        {
            // Any open edit is cancelled before the value is set directly on the section.
            CancelEdit();

            var grd = (DataGrid)sender;
            var QSpeeechSection = (ViewModel)grd.DataContext;
            var Header = ((DataGridCell)e.OriginalSource).Column.Header;

            if (QSpeeechSection == null || Header == null)
                return;

            // Any non-null header that is not a boxed ColumnType makes this cast throw.
            var colType = (ColumnType)Header;

            if (colType == ColumnType.Factor)
            {
                // Acts on the item of the first selected cell. Sections with a virtual path are
                // left unchanged.
                var section = (grd.SelectedCells[0].Item as NY3Section);
                if (section.IsVirtualPath)
                {
                    return;
                }

                if (up_down)
                {
                    KeyValuePair<VoiceEncodingFactor, BaseOption<VoiceEncodingFactor>>[] arr = new KeyValuePair<VoiceEncodingFactor, BaseOption<VoiceEncodingFactor>>[section.Factor.List.Count];
                    section.Factor.List.CopyTo(arr, 0);

                    bool flg = false;
                    // Walks the options backwards and picks the entry before the current one. With
                    // A, B, C and B current, it passes C, marks at B and sets A. If A is current,
                    // nothing changes.
                    for (var i = arr.Length - 1; i >= 0; i--)
                    {
                        if (flg) { section.Factor.Value = arr[i].Key; return; }
                        if (arr[i].Key == section.Factor.Value) flg = true;
                    }
                }
                else
                {
                    // Walks forwards and picks the entry after the current one. With A, B, C and B
                    // current, it sets C. If C is current, the loop ends with no change.
                    bool flg = false;
                    foreach (var voic in (section as NY3Section).Factor.List)
                    {
                        if (flg) { section.Factor.Value = voic.Key; return; }
                        if (voic.Key == section.Factor.Value) flg = true;
                    }
                }
            }
            if (colType == ColumnType.PlaySpeed)
            {
                var section = (grd.SelectedCells[0].Item as NY3Section);
                if (section.IsVirtualPath)
                {
                    return;
                }

                if (up_down)
                {
                    // Same stepping as for Factor, applied to the play speed options of the
                    // selected section.
                    KeyValuePair<PlaySpeed, BaseOption<PlaySpeed>>[] arr = new KeyValuePair<PlaySpeed, BaseOption<PlaySpeed>>[section.PlaySpeed.List.Count];
                    (grd.SelectedCells[0].Item as NY3Section).PlaySpeed.List.CopyTo(arr, 0);

                    bool flg = false;
                    for (var i = arr.Length - 1; i >= 0; i--)
                    {
                        if (flg) { section.PlaySpeed.Value = arr[i].Key; return; }
                        if (arr[i].Key == section.PlaySpeed.Value) flg = true;
                    }
                }
                else
                {
                    bool flg = false;
                    foreach (var voic in (grd.SelectedCells[0].Item as NY3Section).PlaySpeed.List)
                    {
                        if (flg) { section.PlaySpeed.Value = voic.Key; return; }
                        if (voic.Key == section.PlaySpeed.Value) flg = true;
                    }
                }
            }
        }
    }
}
