/*
 * Provides a data grid of LED strip sections that mirrors its selection into a bindable list and
 * opens combo-box editors on a single click. Files dropped onto the grid are added through the
 * view model's add-section command on a background task, while a modal progress dialog is shown.
 * Delete runs the view model's remove command. OnDragControl tracks where a drag is over the grid:
 * InsertIndex is reset when a drag enters and read when the dropped files are added. The editing
 * combo box and its flag are shared state between the click, combo-box and edit-ending handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Quaneno.Core;
using Quaneno.Gui.Wpf;
using Quaneno.SpiEncoder.Command;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Factory;

namespace Quaneno.SpiEncoder.Gui;

public partial class LEDStripDataGrid : absDataGrid
{
    /// <summary>
    /// Bindings receive the grid's selected items through this property; the constructor reassigns
    /// it on every SelectionChanged.
    /// </summary>
    public static readonly DependencyProperty SelectedItemsListProperty = DependencyProperty.Register(nameof(global::Quaneno.SpiEncoder.Gui.LEDStripDataGrid.SelectedItemsList), typeof(IList), typeof(Quaneno.SpiEncoder.Gui.LEDStripDataGrid), new PropertyMetadata(null));

    /// <summary>
    /// Static, so a single editing combo box is tracked across all LEDStripDataGrid instances; it
    /// is set when a combo box initializes and cleared when cell editing ends.
    /// </summary>
    private static ComboBox? _editComboBox;

    /// <summary>
    /// Set true when a combo box initializes, then set by mouse-over changes; when it is false as
    /// the drop-down closes, a synthesized left click follows the commit.
    /// </summary>
    private bool _changValue;

    public IList SelectedItemsList
    {
        get
        {
            return (IList)GetValue(global::Quaneno.SpiEncoder.Gui.LEDStripDataGrid.SelectedItemsListProperty);
        }
        set
        {
            SetValue(global::Quaneno.SpiEncoder.Gui.LEDStripDataGrid.SelectedItemsListProperty, value);
        }
    }

    internal Quaneno.SpiEncoder.Core.OnDragControl OnDragControl { get; }

    public LEDStripDataGrid()
    {
        // Created before InitializeComponent, so it exists before SizeChanged or the cell drag
        // handlers forward to it.
        OnDragControl = new Quaneno.SpiEncoder.Core.OnDragControl(this);
        InitializeComponent();
        SelectionChanged += delegate
        {
            SelectedItemsList = SelectedItems;
        };
        SizeChanged += delegate
        {
            OnDragControl.SizeChanged();
        };
    }

    protected override void OnDrop(DragEventArgs drgevent)
    {
        base.OnDrop(drgevent);
        // With autoConvert off, only a file-drop string array is accepted; any other payload gives
        // null and the drop is ignored.
        string[]? array = drgevent.Data.GetData(DataFormats.FileDrop, autoConvert: false) as string[];
        ViewModel? viewModel = base.DataContext as ViewModel;
        Window? window = GuiFactory.GetWindow(this);
        if (window == null || array == null || array.Length < 1 || viewModel == null)
        {
            return;
        }

        // A missing command entry, or a command of another type, ends the drop before AllowDrop is
        // touched.
        ContextMenuItem? item = (viewModel.Commands.ContainsKey(MenuItemType.LEDStripSection_Add) ? viewModel.Commands[MenuItemType.LEDStripSection_Add] : null);
        LEDStripSection_AddCommand? lEDStripSection_AddCommand = item?.Command as LEDStripSection_AddCommand;
        if (lEDStripSection_AddCommand == null)
        {
            return;
        }

        // Further drops are blocked for the whole operation; AllowDrop is restored at the end even
        // when CanExecute refuses.
        viewModel.AllowDrop = false;
        if (item.Command.CanExecute(this))
        {
            GuiFactory.LoadTimerStop(window);
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            ProgressBarDialog progressBarDialog = new ProgressBarDialog(cancellationTokenSource)
            {
                Title = item.Title,
                Owner = window,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ProgressingText = item.ToolBarToolTip,
                CanClose = true
            };
            // Progress is reported from the worker thread and is marshalled to the dialog's
            // dispatcher at Send priority.
            OnceProgressHandler progressHandle = new OnceProgressHandler(new RelayProgressHandler(delegate (int progress, object state)
            {
                progressBarDialog.Dispatcher?.Invoke(delegate
                {
                    progressBarDialog.ProgressValueChanged(this, new System.ComponentModel.ProgressChangedEventArgs(progress, state));
                }, System.Windows.Threading.DispatcherPriority.Send);
            }));
            List<SpiEncoderMessage> messageList = new List<SpiEncoderMessage>();
            // The UI thread's culture is captured here and applied inside the task, so text
            // produced on the worker uses the same culture.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // The task is created unstarted with the dialog's cancellation token and is started
            // from ContentRendered.
            Task task = new Task(delegate
            {
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = culture;
                try
                {
                    // Paths without an extension are filtered out, so dropping "a.bin" and "dir"
                    // passes only "a.bin"; the insert position comes from OnDragControl and is -1
                    // unless a cell drag set it.
                    lEDStripSection_AddCommand.AddLEDStrip((from file in array select new
                    {
                        file,
                        extension = Path.GetExtension(file)
                    } into a
                                                            where !string.IsNullOrEmpty(a.extension)
                                                            select a.file).ToArray(), OnDragControl.InsertIndex, progressHandle, cancellationTokenSource, window, messageList);
                }
                finally
                {
                    // Runs even if AddLEDStrip throws, so the dialog's progress always reaches
                    // 100.
                    progressHandle.ProgressChange(100);
                }

                // After a cancel, the task faults with this exception and skips EnforceClose
                // below.
                if (cancellationTokenSource.Token.IsCancellationRequested)
                {
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.CanceledByUser));
                }

                // On success the worker closes the dialog, which ends the blocking ShowDialog
                // call.
                progressBarDialog.Dispatcher?.Invoke(delegate
                {
                    progressBarDialog?.EnforceClose();
                }, System.Windows.Threading.DispatcherPriority.Send);
            }, cancellationTokenSource.Token);
            // Starting only once the dialog has rendered means progress updates never target a
            // dialog that is not yet shown.
            progressBarDialog.ContentRendered += delegate
            {
                task.Start();
            };
            // Blocks until the dialog closes.
            progressBarDialog?.ShowDialog();

            // The dialog may close before the task ends, so the dispatcher keeps running until
            // the task has finished adding to the messages.
            GuiFactory.PumpUntilEnded(task);

            // Messages collected by AddLEDStrip are shown in a modal window only after the task
            // has ended.
            if (messageList.Count != 0)
            {
                new NormalMessageWindow
                {
                    Title = "SPI_Encoder",
                    Icon = window.Icon,
                    ItemsSource = messageList,
                    Owner = window,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                }.ShowDialog();
            }

            // Restarts the load timer that was stopped before the dialog opened.
            GuiFactory.LoadTimerStart(window);
        }

        viewModel.AllowDrop = true;
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        base.OnPreviewKeyDown(e);
        if (e.Key == Key.Delete)
        {
            ViewModel? viewModel = base.DataContext as ViewModel;
            // The remove command receives this grid as its parameter and runs only when CanExecute
            // allows it; the key event is not marked handled.
            if (viewModel != null && viewModel.Commands.ContainsKey(MenuItemType.LEDStripSection_Remove) && viewModel.Commands[MenuItemType.LEDStripSection_Remove].Command.CanExecute(this))
            {
                viewModel.Commands[MenuItemType.LEDStripSection_Remove].Command.Execute(this);
            }
        }
    }

    private void DataGridCellPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs args)
    {
        if (sender is DataGridCell cell)
        {
            GridColumnFastEdit(cell, args);
        }
    }

    private void GridColumnFastEdit(DataGridCell? cell, RoutedEventArgs e)
    {
        // Fast edit is skipped while the shared combo box's drop-down is open, so clicks inside an
        // open list do not start a new edit.
        if (cell != null && !cell.IsReadOnly && (_editComboBox == null || !_editComboBox.IsDropDownOpen))
        {
            if (!cell.IsFocused)
            {
                cell.Focus();
            }

            // The selection is cleared and only the clicked cell's row is selected, so a single
            // click always gives a single-row selection.
            base.SelectedItems.Clear();
            if (DependencyFactory.GetFirstChildOfTypes<DataGridRow>(cell) is DataGridRow dataGridRow && !dataGridRow.IsSelected)
            {
                dataGridRow.IsSelected = !dataGridRow.IsSelected;
            }

            // Editing starts only for a cell that shows a ContentPresenter, has a column, is not
            // already editing, and whose TextBlock is absent or visible; then the combo box, if
            // set by then, gets focus.
            if (cell.Content is ContentPresenter && cell.Column != null && DependencyFactory.GetFirstChildOfTypes<TextBlock>(cell) is var textBlock && !cell.IsEditing && (textBlock == null || textBlock.Visibility == Visibility.Visible))
            {
                BeginEdit(e);
                _editComboBox?.Focus();
            }
        }
    }

    private void ComboBoxOnInitialized(object sender, EventArgs e)
    {
        _editComboBox = sender as ComboBox;
        if (_editComboBox != null)
        {
            _changValue = true;
        }
    }

    protected override void OnCellEditEnding(DataGridCellEditEndingEventArgs e)
    {
        base.OnCellEditEnding(e);
        // Clearing the combo box lets the next click start a fast edit again.
        _editComboBox = null;
    }

    private void ComboBoxOnDropDownClosed(object sender, EventArgs e)
    {
        // Closing the drop-down commits the cell and leaves edit mode.
        CommitEdit(DataGridEditingUnit.Cell, exitEditingMode: true);
        if (!_changValue)
        {
            VirtualMouse.LeftClick();
        }
    }

    private void ComboBoxOnIsMouseDirectlyOverChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // True only when the pointer leaves the combo box while its list is open: moving into the
        // open list gives true, while moving back onto the combo box gives false.
        _changValue = !(bool)e.NewValue && ((ComboBox)sender).IsDropDownOpen;
    }

    private void ComboBoxOnLoaded(object sender, RoutedEventArgs e)
    {
        // Opening the list on load lets a single click both enter edit mode and show the choices.
        if (_editComboBox != null && _editComboBox.Visibility == Visibility.Visible)
        {
            _editComboBox.IsDropDownOpen = true;
        }
    }

    internal void DataGridCellDragEnter(object sender, DragEventArgs args)
    {
        OnDragControl.DataGridCellDragEnter(sender, args);
    }

    internal void DataGridCellDragLeave(object sender, DragEventArgs args)
    {
        OnDragControl.DataGridCellDragLeave(sender, args);
    }

    internal void DataGridCellDrop(object sender, DragEventArgs args)
    {
        OnDragControl.DataGridCellDrop(sender, args);
    }

    internal void DataGridCellDragOver(object sender, DragEventArgs args)
    {
        OnDragControl.DataGridCellDragOver(sender, args);
    }

    protected override void OnDragEnter(DragEventArgs e)
    {
        // Reset to -1 each time a drag enters the grid, before the cell drag handlers can set a
        // row position.
        OnDragControl.InsertIndex = -1;
        base.OnDragEnter(e);
    }
}
