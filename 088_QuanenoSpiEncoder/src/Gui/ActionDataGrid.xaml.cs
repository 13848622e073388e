/*
 * A WPF data grid for a list of actions that supports single-click cell editing, dragging selected
 * rows out as a copy, dropping files in to add actions, and deleting with the Delete key. Dropped
 * files go to the ActionSection_Add command on a background task while a modal progress dialog
 * runs. Any messages collected during that task are shown after it ends. The drag handlers on each
 * cell forward to one OnDragControl, whose InsertIndex is reset when a drag enters the grid and
 * passed to AddAction on drop. SelectedItemsList is replaced with the grid's SelectedItems on
 * every selection change so bindings can read the selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using Quaneno.Core;
using Quaneno.Gui.Wpf;

using Quaneno.SpiEncoder.Command;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Factory;

namespace Quaneno.SpiEncoder.Gui
{
    public partial class ActionDataGrid : absDataGrid
    {
        #region [Static Plivate Field]

        /// <summary>
        /// Static, so it is shared by every ActionDataGrid. While it is set, drags do not start,
        /// and an open drop-down blocks fast editing. It is cleared whenever a cell edit ends.
        /// </summary>
        static ComboBox _editComboBox = null;

        #endregion

        #region [Static Public Field]

        /// <summary>
        /// Defaults to null until the first selection change assigns it.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsListProperty
            = DependencyProperty.Register("SelectedItemsList", typeof(IList), typeof(ActionDataGrid)
                                          , new PropertyMetadata(null));

        #endregion

        #region [Public Field]

        public IList SelectedItemsList
        {
            get { return (IList)GetValue(SelectedItemsListProperty); }
            set { SetValue(SelectedItemsListProperty, value); }
        }

        #endregion

        #region [Readonly Internal Field]

        internal OnDragControl OnDragControl { get; }

        #endregion

        #region [Constructor]

        public ActionDataGrid()
        {
            // Built before InitializeComponent so it exists before the size and cell drag handlers
            // forward to it.
            OnDragControl = new OnDragControl(this);
            InitializeComponent();
            SelectionChanged += (a, b) =>
            {
                // Assigns the grid's own SelectedItems collection, not a snapshot of the current
                // items.
                SelectedItemsList = this.SelectedItems;
            };
            SizeChanged += (sender, e) =>
            {
                OnDragControl.SizeChanged();
            };
        }

        #endregion

        #region [Control Event]

        private void DataGridCellPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs args)
        {
            var dataGridCell = sender as DataGridCell;
            if (dataGridCell != null) GridColumnFastEdit(dataGridCell, args);
        }

        /// <summary>
        /// Makes one click enough to edit a cell. It focuses the cell, replaces the selection with
        /// the clicked row, and begins editing if the cell is not already editing.
        /// </summary>
        private void GridColumnFastEdit(DataGridCell cell, RoutedEventArgs e)
        {
            // Read-only cells are left alone, and so is a click made while an edit combo box has
            // its list open, so that click stays with the list.
            if (cell == null || cell.IsReadOnly) return;
            if (_editComboBox != null)
                if (_editComboBox.IsDropDownOpen) return;

            if (!cell.IsFocused) cell.Focus();
            SelectedItems.Clear();
            var dataGridRow = DependencyFactory.GetFirstChildOfTypes<DataGridRow>(cell);
            if (dataGridRow != null)
                if (!dataGridRow.IsSelected) dataGridRow.IsSelected = !dataGridRow.IsSelected;

            if (!(cell.Content is ContentPresenter) || cell.Column == null) return;
            var textblock = DependencyFactory.GetFirstChildOfTypes<TextBlock>(cell);
            if (!cell.IsEditing)
            {
                // A TextBlock in the cell that is not visible stops the edit, while a cell with no
                // TextBlock at all still begins editing.
                if (textblock == null || textblock.Visibility == Visibility.Visible)
                {
                    BeginEdit(e);
                    // Once editing starts, focus moves to the edit combo box if one is set.
                    _editComboBox?.Focus();
                }
            }
        }

        protected override void OnCellEditEnding(DataGridCellEditEndingEventArgs e)
        {
            base.OnCellEditEnding(e);
            // Clearing the shared combo box lets the next press start a drag again.
            _editComboBox = null;
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            try
            {
                var vm = DataContext as ViewModel;
                if (_editComboBox != null) return;
                // A drag starts only on a single left press with a selection, a view model present
                // and sentences enabled in its project. A double click or another button returns
                // early.
                if ((e.ChangedButton != System.Windows.Input.MouseButton.Left) || (e.ButtonState != System.Windows.Input.MouseButtonState.Pressed)
                    || (e.ClickCount != 1) || (SelectedItems.Count <= 0) || vm == null || !vm.Project.Sentences.Enabled) return;

                // The "is var" pattern always matches, so the inner null check is the real guard.
                // A press on any scroll bar never starts a drag.
                if (DependencyFactory.GetChildOfTypes<ScrollBar>(this) is var scrollBars)
                {
                    if (scrollBars != null)
                        if (scrollBars.Any<ScrollBar>(scrollBar => scrollBar.IsMouseOver))
                        {
                            return;
                        }
                }

                var isMouseOver = false;
                // Only rows that have a generated container are tested, because ContainerFromIndex
                // gives null for the others. A press outside every row therefore starts no drag.
                for (int i = 0; i < Items.Count; i++)
                {
                    var row = ItemContainerGenerator.ContainerFromIndex(i) as DataGridRow;
                    if (row != null && row.IsMouseOver)
                    {
                        isMouseOver = true;
                        break;
                    }
                }
                if (!isMouseOver)
                {
                    return;
                }

                // Blocks until the drag ends and passes the live SelectedItems collection as the
                // data. Any exception thrown while starting the drag is caught and ignored.
                DragDrop.DoDragDrop(this, SelectedItems, DragDropEffects.Copy);
            }
            catch
            {
            }
        }

        protected override void OnDrop(DragEventArgs drgevent)
        {
            base.OnDrop(drgevent);
            // Only file-drop data is handled. Row data dragged from this grid gives null here, and
            // the method returns.
            var files = drgevent.Data.GetData(DataFormats.FileDrop, false) as string[];
            var vm = this.DataContext as ViewModel;
            var window = GuiFactory.GetWindow(this);
            if (window == null || files == null || files.Length < 1 || vm == null) return;
            var c = vm.Commands.ContainsKey(MenuItemType.ActionSection_Add) ? vm.Commands[MenuItemType.ActionSection_Add] : null;
            var command = c?.Command as ActionSection_AddCommand;
            if (command == null) return;
            // Further drops are disabled for the whole import and enabled again at the end, even
            // when CanExecute refuses.
            vm.AllowDrop = false;
            if (c.Command.CanExecute(this))
            {
                GuiFactory.LoadTimerStop(window);
                var tokenSource = new CancellationTokenSource();
                var progressBarDialog = new ProgressBarDialog(tokenSource)
                {
                    Title = c.Title,
                    Owner = window,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ProgressingText = c.ToolBarToolTip,
                    CanClose = true,
                };
                // Progress reports are sent to the dialog's dispatcher at Send priority, because
                // they arrive from the worker thread.
                var handler = new OnceProgressHandler(new RelayProgressHandler((progress, state) =>
                {
                    progressBarDialog
                    .Dispatcher?.Invoke(() =>
                    {
                        progressBarDialog.ProgressValueChanged(this, new System.ComponentModel.ProgressChangedEventArgs(progress, state));
                    }, System.Windows.Threading.DispatcherPriority.Send);
                }));
                var messages = new List<SpiEncoderMessage>();
                // The UI thread's culture is captured and applied inside the task, so messages
                // built there use the same language.
                var culture = Thread.CurrentThread.CurrentCulture;
                var task = new Task(() =>
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                    Thread.CurrentThread.CurrentUICulture = culture;

                    try
                    {
                        // Paths without an extension are removed before adding. For example, from
                        // "a.spi" and "Folder" only "a.spi" is passed, inserted at the index
                        // OnDragControl last recorded.
                        command.AddAction(files.Select(file => new { file = file, extension = Path.GetExtension(file) })
                            .Where(a => !string.IsNullOrEmpty(a.extension))
                            .Select(a => a.file).ToArray()
                            , OnDragControl.InsertIndex, handler, tokenSource, window, messages);
                    }
                    finally
                    {
                        // Reports 100 even if AddAction throws, so the dialog always receives a
                        // final progress value.
                        handler.ProgressChange(100);
                    }

                    // On cancellation the task ends faulted with the UserCancel message and does
                    // not call EnforceClose itself.
                    if (tokenSource.Token.IsCancellationRequested) throw
                            new Exception(MessageFactory.GetMaessage(ErrorCode.UserCancel));
                    progressBarDialog
                    .Dispatcher?.Invoke(() => { progressBarDialog?.EnforceClose(); }, System.Windows.Threading.DispatcherPriority.Send);
                }, tokenSource.Token);
                // The work starts only after the dialog has rendered, so the dialog exists before
                // the first progress update reaches it.
                progressBarDialog.ContentRendered += (sender, args) => { task.Start(); };
                progressBarDialog?.ShowDialog();
                // The dialog may close before the task ends, so the dispatcher keeps running until
                // the task has finished adding to the messages.
                GuiFactory.PumpUntilEnded(task);
                // This is read only after the task has ended, so the list is no longer changed.
                if (messages.Count != 0)
                {
                    var mesWindow = new NormalMessageWindow()
                    {
                        Title = "SPI_Encoder",
                        Icon = window.Icon,
                        ItemsSource = messages,
                        Owner = window,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    };
                    mesWindow.ShowDialog();
                }
                GuiFactory.LoadTimerStart(window);
            }
            vm.AllowDrop = true;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Key == Key.Delete)
            {
                var vm = this.DataContext as ViewModel;
                // Delete runs the Remove command only when it is registered and CanExecute allows
                // it. The key event is not marked handled.
                if (vm == null || !vm.Commands.ContainsKey(MenuItemType.ActionSection_Remove) || !vm.Commands[MenuItemType.ActionSection_Remove].Command.CanExecute(this))
                    return;
                vm.Commands[MenuItemType.ActionSection_Remove].Command.Execute(this);
            }
        }

        /// <summary>
        /// The per-cell drag events are forwarded unchanged to OnDragControl.
        /// </summary>
        internal void DataGridCellDragEnter(object sender, DragEventArgs args) => OnDragControl.DataGridCellDragEnter(sender, args);

        internal void DataGridCellDragLeave(object sender, DragEventArgs args) => OnDragControl.DataGridCellDragLeave(sender, args);

        internal void DataGridCellDrop(object sender, DragEventArgs args) => OnDragControl.DataGridCellDrop(sender, args);

        internal void DataGridCellDragOver(object sender, DragEventArgs args) => OnDragControl.DataGridCellDragOver(sender, args);

        protected override void OnDragEnter(DragEventArgs e)
        {
            // Reset each time a drag enters the grid, so an index left over from an earlier drag
            // is not used by OnDrop.
            OnDragControl.InsertIndex = -1;
            base.OnDragEnter(e);
        }

        #endregion
    }
}
