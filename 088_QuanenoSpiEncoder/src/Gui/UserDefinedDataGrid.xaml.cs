/*
 * A DataGrid for user-defined entries that handles file drops, the Delete key, and single-click
 * combo box editing. Dropped files that have an extension go to the view model's
 * UserDefinedSection_Add command, which runs on a background task while a modal progress dialog
 * shows progress and allows cancellation. Any messages the command collects are shown afterward.
 * Per-cell drag events are forwarded to OnDragControl, whose InsertIndex tells the drop where to
 * insert. Clicking an editable cell selects its row and begins editing. The editing combo box is
 * kept in a static field, its dropdown is opened when it loads, and the edit is committed when the
 * dropdown closes.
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
using System.Windows.Input;
using System.Windows.Threading;
using Quaneno.Gui.Wpf;
using Quaneno.Core;
using Quaneno.SpiEncoder.Command;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Factory;

namespace Quaneno.SpiEncoder.Gui
{
    /// <summary>
    /// UserDefinedDataGrid.xaml の相互作用ロジック
    /// </summary>
    public partial class UserDefinedDataGrid : absDataGrid
    {
        public UserDefinedDataGrid()
        {
            // The property is get-only, so it can only be assigned in the constructor, and it must
            // exist before the drag and size handlers forward to it.
            OnDragControl = new OnDragControl(this);
            InitializeComponent();
            // SelectedItems is not a dependency property, so it is copied into SelectedItemsList
            // on every selection change to make it bindable.
            this.SelectionChanged += (a, b) => SelectedItemsList = this.SelectedItems;
            this.SizeChanged += (sender, e) => OnDragControl.SizeChanged();
        }

        /// <summary>
        /// 選択項目
        /// </summary>
        public IList SelectedItemsList
        {
            get => (IList)GetValue(SelectedItemsListProperty);
            set => SetValue(SelectedItemsListProperty, value);
        }

        /// <summary>
        /// 選択項目依存関係オブジェクト
        /// </summary>
        public static readonly DependencyProperty SelectedItemsListProperty = DependencyProperty.Register(
            "SelectedItemsList", typeof(IList), typeof(UserDefinedDataGrid), new PropertyMetadata(null));

        /// <summary>
        /// DragファイルList挿入コントロール
        /// </summary>
        internal OnDragControl OnDragControl { get; }

        /// <summary>
        /// Drop処理
        /// </summary>
        /// <param name="drgevent"></param>
        protected override void OnDrop(DragEventArgs drgevent)
        {
            base.OnDrop(drgevent);
            // With autoConvert false, anything that is not a file-drop list, such as dragged text,
            // yields no string array and the drop is ignored, as is an empty list.
            if (!(drgevent.Data.GetData(DataFormats.FileDrop, false) is string[] files) || files.Length < 1)
            {
                return;
            }

            // Both the view model and the owning window are needed: the view model supplies the
            // command and the window owns the dialogs.
            if (!(DataContext is ViewModel model) || !(GuiFactory.GetWindow(this) is Window window))
            {
                return;
            }

            // A missing entry, or a command of another type, ends the drop silently.
            var menuItem = model.Commands.ContainsKey(MenuItemType.UserDefinedSection_Add) ? model.Commands[MenuItemType.UserDefinedSection_Add] : null;
            if (!(menuItem?.Command is UserDefinedSection_AddCommand command))
            {
                return;
            }

            // Further drops are refused while this one is processed; AllowDrop is set back to true
            // at the end, whether or not the command could run.
            model.AllowDrop = false;
            if (command.CanExecute(this))
            {
                // Paired with LoadTimerStart, which runs after the message window has closed.
                GuiFactory.LoadTimerStop(window);
                var cancellationTokenSource = new CancellationTokenSource();
                var progressBarDialog = new ProgressBarDialog(cancellationTokenSource)
                {
                    Title = menuItem.Title,
                    Owner = window,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ProgressingText = menuItem.ToolBarToolTip,
                    CanClose = true,
                };

                // Progress is reported from the worker thread, so each report is marshalled onto
                // the dialog's dispatcher at Send priority before the dialog is updated.
                var handler = new OnceProgressHandler(new RelayProgressHandler(
                    (progress, state) =>
                    {
                        progressBarDialog.Dispatcher?.Invoke(
                            new System.Action(() => progressBarDialog.ProgressValueChanged(
                                this,
                                new System.ComponentModel.ProgressChangedEventArgs(progress, state))),
                            DispatcherPriority.Send);
                    }));

                var messages = new List<SpiEncoderMessage>();
                // The UI thread's culture is captured here and reapplied on the worker thread, so
                // text produced there uses the same culture.
                var cultureInfo = Thread.CurrentThread.CurrentCulture;
                var task = new Task(
                    () =>
                    {
                        Thread.CurrentThread.CurrentCulture = cultureInfo;
                        Thread.CurrentThread.CurrentUICulture = cultureInfo;
                        try
                        {
                            // Paths without an extension are dropped before the command runs; for
                            // example, "C:\\data\\a.csv" and "C:\\data\\folder" become just the
                            // first. The insert position comes from OnDragControl.InsertIndex.
                            command.AddUserDefined(files.Select(file => new { file, extension = System.IO.Path.GetExtension(file) }).Where(a => !string.IsNullOrEmpty(a.extension)).Select(a => a.file).ToArray(), OnDragControl.InsertIndex, handler, cancellationTokenSource, window, messages);
                        }
                        finally
                        {
                            // Runs even if AddUserDefined throws, so the progress bar is always
                            // driven to 100.
                            handler.ProgressChange(100);
                        }

                        // After cancellation the task throws instead of closing the dialog; the
                        // exception stays in the faulted task and is not raised on this thread.
                        if (cancellationTokenSource.Token.IsCancellationRequested)
                        {
                            throw new Exception(
                                MessageFactory.GetMaessage(ErrorCode.E_OperationCanceled));
                        }

                        // EnforceClose runs on the dialog's own thread and ends the ShowDialog
                        // call below.
                        progressBarDialog.Dispatcher?.Invoke(
                            new System.Action(() => progressBarDialog?.EnforceClose()),
                            DispatcherPriority.Send);
                    },
                    cancellationTokenSource.Token);

                // The task starts only after the dialog has rendered, so the first progress
                // reports reach a visible dialog.
                progressBarDialog.ContentRendered += (sender, args) => { task.Start(); };
                // ShowDialog blocks this handler until the dialog closes, either by EnforceClose
                // or by the user.
                progressBarDialog?.ShowDialog();

                // The dialog may close before the task ends, so the dispatcher keeps running until
                // the task has finished adding to the messages.
                GuiFactory.PumpUntilEnded(task);

                // The message window opens only if the command added messages; otherwise nothing
                // is shown.
                if (messages.Count > 0)
                {
                    new NormalMessageWindow
                    {
                        Title = "SPI_Encoder",
                        Icon = window.Icon,
                        ItemsSource = messages,
                        Owner = window,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    }.ShowDialog();
                }

                GuiFactory.LoadTimerStart(window);
            }

            model.AllowDrop = true;
        }

        /// <summary>
        /// キー押下時処理
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            if (e.Key == Key.Delete)
            {
                // The key is ignored when there is no view model, no remove command, or the
                // command refuses this grid as its parameter.
                if (!(DataContext is ViewModel model) || !model.Commands.ContainsKey(MenuItemType.UserDefinedSection_Remove) || !(model.Commands[MenuItemType.UserDefinedSection_Remove].Command.CanExecute(this)))
                {
                    return;
                }

                model.Commands[MenuItemType.UserDefinedSection_Remove].Command.Execute(this);
            }
        }

        /// <summary>
        /// 編集コンボBOX
        /// </summary>
        private static ComboBox _editComboBox;

        /// <summary>
        /// データーグリッドセルクリック
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="args">イベント引数</param>
        private void DataGridCellPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs args)
        {
            // Only clicks whose sender is a cell start the quick edit.
            if (sender is DataGridCell cell) GridColumnFastEdit(cell, args);
        }

        /// <summary>
        /// グリッドカラム編集開始
        /// </summary>
        /// <param name="cell">グリッドカラムセル</param>
        /// <param name="e">マウスボタンイベント引数</param>
        private void GridColumnFastEdit(DataGridCell cell, RoutedEventArgs e)
        {
            // Read-only cells are neither selected nor edited.
            if (cell == null || cell.IsReadOnly) return;

            // While the edit combo box's dropdown is open, clicks do not restart editing, so
            // picking an item is not interrupted.
            if (_editComboBox != null && _editComboBox.IsDropDownOpen) return;

            if (!cell.IsFocused) cell.Focus();
            // Clearing first and then selecting the clicked cell's row leaves exactly that one row
            // selected.
            this.SelectedItems.Clear();

            var row = cell.GetFirstChildOfTypes<DataGridRow>();
            if (row != null && !row.IsSelected) row.IsSelected = !row.IsSelected;

            // Only cells whose content is a ContentPresenter and that belong to a column can be
            // edited.
            if (!(cell.Content is ContentPresenter) || cell.Column == null) return;

            var textBlock = cell.GetFirstChildOfTypes<TextBlock>();
            if (!cell.IsEditing)
            {
                // Editing begins when the cell has no TextBlock or its TextBlock is visible. The
                // combo box stored by ComboBoxOnInitialized during BeginEdit then receives focus.
                if ((textBlock == null || textBlock.Visibility == Visibility.Visible))
                {
                    BeginEdit(e);
                    _editComboBox?.Focus();
                }
            }
        }

        /// <summary>
        /// ComboBoxイベント
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベント引数</param>
        private void ComboBoxOnInitialized(object sender, EventArgs e)
        {
            // The static field keeps the most recent editing combo box, shared by every instance
            // of this grid; _changValue starts as true for each new one.
            _editComboBox = sender as ComboBox;
            if (_editComboBox != null)
            {
                _changValue = true;
            }
        }

        /// <summary>
        /// DataGridCellEditEnd時の挙動
        /// </summary>
        /// <param name="e">DataGridCellEditEndingイベント引数クラス</param>
        protected override void OnCellEditEnding(DataGridCellEditEndingEventArgs e)
        {
            base.OnCellEditEnding(e);
            // Cleared so later clicks and Loaded events do not act on a combo box whose edit has
            // ended.
            _editComboBox = null;
        }

        /// <summary>
        /// コンボボックスクローズ
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベント引数</param>
        private void ComboBoxOnDropDownClosed(object sender, EventArgs e)
        {
            // Commits the cell and leaves edit mode as soon as the dropdown closes, so one pick
            // finishes the edit.
            CommitEdit(DataGridEditingUnit.Cell, true);
            // VirtualMouse.LeftClick is called only when _changValue is false.
            if (!_changValue) VirtualMouse.LeftClick();
        }

        /// <summary>
        /// コンボボックスのIsMouseDirectlyOverイベント
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">Dependency行</param>
        private void ComboBoxOnIsMouseDirectlyOverChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // True only when the mouse leaves the combo box itself while its dropdown is open, for
            // example when moving onto the open list. Moving back onto the combo box, or any
            // change while the list is closed, makes it false.
            _changValue = !(bool)e.NewValue && ((ComboBox)sender).IsDropDownOpen;
        }

        /// <summary>
        /// コンボボックスの初期化イベント
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">ルートイベント行</param>
        private void ComboBoxOnLoaded(object sender, RoutedEventArgs e)
        {
            // Opens the list as soon as the editing combo box loads, so a single click on a cell
            // shows the choices.
            if (_editComboBox != null && _editComboBox.Visibility == Visibility.Visible) _editComboBox.IsDropDownOpen = true;
        }

        /// <summary>
        /// コンボBOXのSPIフラグ変更後の挙動を監視するフラグ
        /// </summary>
        private bool _changValue;

        /// <summary>
        /// データーグリッドセルDragEnter
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="args">イベント引数</param>
        internal void DataGridCellDragEnter(object sender, DragEventArgs args)
        {
            // This handler and the next three pass the cell drag events to OnDragControl, which
            // keeps the InsertIndex that OnDrop reads.
            OnDragControl.DataGridCellDragEnter(sender, args);
        }

        /// <summary>
        /// データーグリッドセルDragLeave
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="args">イベント引数</param>
        internal void DataGridCellDragLeave(object sender, DragEventArgs args)
        {
            OnDragControl.DataGridCellDragLeave(sender, args);
        }

        /// <summary>
        /// データーグリッドDrop
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="args">イベント引数</param>
        internal void DataGridCellDrop(object sender, DragEventArgs args)
        {
            OnDragControl.DataGridCellDrop(sender, args);
        }

        /// <summary>
        /// データーグリッドDragOver
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="args">イベント引数</param>
        internal void DataGridCellDragOver(object sender, DragEventArgs args)
        {
            OnDragControl.DataGridCellDragOver(sender, args);
        }

        /// <summary>
        /// コントロール内のDragEenter時の処理
        /// </summary>
        /// <param name="e">引数</param>
        protected override void OnDragEnter(DragEventArgs e)
        {
            // Reset on entering the grid, so a drop that never passed over a cell uses -1 as its
            // insert index.
            OnDragControl.InsertIndex = -1;
            base.OnDragEnter(e);
        }
    }
}
