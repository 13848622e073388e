/*
 * Adds interaction behaviour to a voice-section grid: single-click toggling and combo-box editing
 * of cells, dragging selected rows out, dropping files in to add voices, and Delete-key removal.
 * Each change to the sections is bracketed by the view model's add command, with BackupSections
 * before it and PushAction after, so each toggle, combo-box edit or whole file drop gets one such
 * pair. The combo-box handlers share a static editor reference, which also blocks drag starts
 * while an edit is open. Drag tracking is handed to an OnDragControl instance, whose InsertIndex
 * decides where dropped files are inserted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml;
using Quaneno.Core;
using Quaneno.Gui.Wpf;
using Quaneno.SpiEncoder;
using Quaneno.SpiEncoder.Command;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using DataFormats = System.Windows.DataFormats;
using DragDrop = System.Windows.DragDrop;
using DragDropEffects = System.Windows.DragDropEffects;
using DragEventArgs = System.Windows.DragEventArgs;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;

namespace Quaneno.SpiEncoder.Gui;

/// <summary>
/// VoiceDataGrid.xaml 的互動邏輯
/// </summary>
public partial class VoiceDataGrid : absDataGrid
{
    public VoiceDataGrid()
    {
        // Created before InitializeComponent so the property is already set while the XAML content
        // is built.
        OnDragControl = new OnDragControl(this);
        InitializeComponent();

        // DataGrid.SelectedItems is not a dependency property, so the live collection is copied
        // into one after each selection change to make it bindable.
        SelectionChanged += (_, _) => { SelectedItemsList = SelectedItems; };
        
        SizeChanged += ( sender, e) => { OnDragControl.SizeChanged(); };
    }
    
    public IList SelectedItemsList
    {
        get { return (IList)GetValue(SelectedItemsListProperty); }
        set { SetValue(SelectedItemsListProperty, value); }
    }


    /// <summary>
    /// The default value is null, so the property stays null until the first selection change.
    /// </summary>
    public static readonly DependencyProperty SelectedItemsListProperty =
        DependencyProperty.Register( nameof(SelectedItemsList), typeof(IList), typeof(VoiceDataGrid), new PropertyMetadata(default(DependencyObject)));
    
    internal OnDragControl OnDragControl { get; }


    /// <summary>
    /// The sender is cast to DataGridCell, and GridColumnFastEdit returns at once when that cast
    /// gives null.
    /// </summary>
    private void DataGridCellPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs args) =>
        (sender as DataGridCell).Pipe(cell => GridColumnFastEdit(cell, args));

    
    /// <summary>
    /// One click selects only the cell's row, then by column either flips a boolean option or opens
    /// the cell's combo-box editor. The column is identified by the LocalName of the XmlElement
    /// used as its header; for example, a header element named MarkHeader selects the Mark toggle.
    /// </summary>
    private void GridColumnFastEdit(DataGridCell cell, RoutedEventArgs e)
    {
        if (cell == null || cell.IsReadOnly)
            return;

        // A click while an editor's list is open is left to the combo box, so choosing an item
        // does not reset selection or editing.
        if (_editComboBox is { IsDropDownOpen: true })
            return;

        if (!cell.IsFocused)
        {
            cell.Focus();
        }

        // Clearing and then selecting the cell's row turns the click into a single-row selection,
        // even when several rows were selected before.
        SelectedItems.Clear();
        DependencyFactory.GetFirstChildOfTypes<DataGridRow>(cell).Let(row =>
        {
            if (row is { IsSelected: false })
            {
                row.IsSelected = !row.IsSelected;
            }
        });

        if (cell.Content is not ContentPresenter content || cell.Column == null)
            return;

        if (content.Content is not Voice_Section section)
            return;
        
        if (cell.Column.Header is not XmlElement xmlElement)
            return;

        var name = xmlElement.LocalName;

        if (section == null || string.IsNullOrEmpty(name))
            return;

        switch (name)
        {
            // The toggle cases apply only when the cell is not editing, the column's Visibility is
            // bound, the section is not a virtual path and the option is enabled. Otherwise the
            // click falls to default and changes nothing.
            case "NoiseFilterHeader" when !cell.IsEditing
                                          && BindingOperations.GetBinding(cell.Column, DataGridColumn.VisibilityProperty) != null
                                          && !section.IsVirtualPath
                                          && section.NoiseFilter.Enabled:
            {
                // When the view model has no add command, both bracketing calls are skipped but
                // the value is still flipped.
                var command = ViewModel.GetVoiceSection_AddCommand;
                command?.BackupSections();
                section.NoiseFilter.Value = !section.NoiseFilter.Value;
                command?.PushAction();
                break;
            }

            case "MarkHeader" when !cell.IsEditing
                                             && BindingOperations.GetBinding(cell.Column, DataGridColumn.VisibilityProperty) != null
                                             && !section.IsVirtualPath
                                             && section.Mark.Enabled:
            {
                var command = ViewModel.GetVoiceSection_AddCommand;
                command?.BackupSections();
                section.Mark.Value = !section.Mark.Value;
                command?.PushAction();
                break;
            }

            case "PlayLoopHeader" when !cell.IsEditing
                                               && BindingOperations.GetBinding(cell.Column, DataGridColumn.VisibilityProperty) != null
                                               && !section.IsVirtualPath
                                               && section.Loop.Enabled:
            {
                var command = ViewModel.GetVoiceSection_AddCommand;
                command?.BackupSections();
                section.Loop.Value = !section.Loop.Value;
                command?.PushAction();
                break;
            }
            
            // Combo-box columns start editing at once. The TextBlock check skips editing when the
            // cell's first TextBlock exists but is not visible.
            case "BandwidthHeader":
            case "AlgorithmHeader" :
            case "QIONumberHeader":
            case "BitRateHeader":
            case "FactorHeader":
            case "OptimizerHeader":
                var textBlock = DependencyFactory.GetFirstChildOfTypes<TextBlock>(cell);
                if (!(cell.IsEditing) && (textBlock == null || textBlock.Visibility == Visibility.Visible))
                {
                    BeginEdit(e);
                    // _editComboBox is set by ComboBoxOnInitialized; while it is still null,
                    // nothing is focused.
                    _editComboBox?.Focus();
                }
                break;
            
            default:
                break;
        }
    }
    
    /// <summary>
    /// Static, so it is shared by every VoiceDataGrid instance. An editor held in one grid blocks
    /// drag starts in all of them, and while its list is open, clicks on any grid's cells return
    /// early.
    /// </summary>
    private static ComboBox _editComboBox;
    /// <summary>
    /// Set true when an editor is initialized, and recomputed as the pointer moves over the combo
    /// box. When it is false as the list closes, a left click is simulated.
    /// </summary>
    private bool _changValue;
    /// <summary>
    /// Command captured when the editor is created, so the PushAction in OnCellEditEnding pairs
    /// with the BackupSections taken at that moment.
    /// </summary>
    private IVoiceSection_AddCommand _command;

    /// <summary>
    /// Runs when a combo-box editor is created. It takes the section backup for this edit and
    /// stores the editor so the other handlers and the edit-ending override can reach it.
    /// </summary>
    private void ComboBoxOnInitialized(object sender, EventArgs e)
    {
        _command = ViewModel.GetVoiceSection_AddCommand;
        _command?.BackupSections();
        
        _editComboBox = sender as ComboBox;
        if (_editComboBox != null)
        {
            _changValue = true;
        }
    }


    /// <summary>
    /// Only edits that went through a combo-box editor push an action. The reference is cleared
    /// first, so drag starts are accepted again.
    /// </summary>
    protected override void OnCellEditEnding(DataGridCellEditEndingEventArgs e)
    {
        base.OnCellEditEnding(e);
        if (_editComboBox != null)
        {
            _editComboBox = null;
            _command?.PushAction();
        }
    }


    /// <summary>
    /// Closing the list commits the cell edit immediately, which raises the edit-ending step and
    /// its PushAction.
    /// </summary>
    private void ComboBoxOnDropDownClosed(object sender, EventArgs e)
    {
        CommitEdit(DataGridEditingUnit.Cell, true);
        
        if (!_changValue)
        {
            VirtualMouse.LeftClick();
        }
    }


    private void ComboBoxOnIsMouseDirectlyOverChanged(object sender,
                                                      DependencyPropertyChangedEventArgs e)
    {
        // True only when the pointer leaves the combo box itself while its list is open; any other
        // change, including the pointer coming back, makes it false.
        _changValue = !(bool)e.NewValue && ((ComboBox)sender).IsDropDownOpen;
    }


    /// <summary>
    /// Opening the list on load lets a single click both start the edit and show the choices.
    /// </summary>
    private void ComboBoxOnLoaded(object sender, RoutedEventArgs e)
    {
        if (_editComboBox != null && _editComboBox.Visibility == Visibility.Visible)
            _editComboBox.IsDropDownOpen = true;
    }


    /// <summary>
    /// A single left press over a realized row starts a copy drag of all selected rows. This does
    /// not happen while an editor is held, when nothing is selected, when project sentences are
    /// disabled, or when the pointer is on a scroll bar.
    /// </summary>
    protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
    {
        base.OnPreviewMouseDown(e);

        try
        {
            if (this.DataContext is ViewModel vm
                && _editComboBox == null
                && e.ChangedButton == MouseButton.Left
                && e.ButtonState == MouseButtonState.Pressed
                && e.ClickCount == 1
                && SelectedItems.Count > 0
                && vm.Project.Sentences.Enabled)
            {
                var scrollBarList = DependencyFactory.GetChildOfTypes<ScrollBar>(this);
                if (scrollBarList != null && scrollBarList.Any(scrollBar => scrollBar.IsMouseOver))
                    return;

                var isOnItems = false;

                // Only rows with generated containers can match; virtualized rows outside the view
                // yield null and are skipped.
                for (var i = 0; i < Items.Count; i++)
                {
                    if (ItemContainerGenerator.ContainerFromIndex(i) is DataGridRow row && row.IsMouseOver)
                    {
                        isOnItems = true;
                        break;
                    }
                }

                if (!isOnItems)
                    return;

                // DoDragDrop blocks until the drag ends. Any exception from it or from the checks
                // above is swallowed.
                DragDrop.DoDragDrop(this, SelectedItems, DragDropEffects.Copy);
            }
        }
        catch
        {
            //
        }
    }
    
    /// <summary>
    /// Adds dropped files as voice sections. A progress dialog is shown modally, a task started
    /// once it renders runs the whole load on the window's dispatcher, and any collected messages
    /// are shown after the dialog closes.
    /// </summary>
    protected override void OnDrop(DragEventArgs drgevent)
    {
        base.OnDrop(drgevent);
        
        // Only file-list drops continue. Rows dragged out of this grid carry SelectedItems rather
        // than FileDrop data, so they return here.
        var fileList = drgevent.Data.GetData(DataFormats.FileDrop, false) as string[];
        if (GuiFactory.GetWindow(this) is not { } window 
            || fileList is not { Length: >= 1} 
            || DataContext is not ViewModel viewModel)
            return;

        // This entry is used only for the dialog's title and progress text.
        var command = viewModel.Commands.ContainsKey(MenuItemType.VoiceSection_Add) 
                          ? viewModel.Commands[MenuItemType.VoiceSection_Add] 
                          : null;
        if(viewModel.GetVoiceSection_AddCommand is not { } voiceSection_Add)
            return;
        
        // The dialog can cancel the load through this token source, and the task cancels it itself
        // on failure.
        var tokenSource = new CancellationTokenSource();
        var dialog = new ProgressBarDialog(tokenSource)
        {
            Title =  command.Title,
            Owner = window,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
            ProgressingText = command.ToolBarToolTip,
            CanClose = true
        };
        
        // Progress is forwarded synchronously to the dialog's dispatcher at Send priority, so the
        // bar is updated before loading continues.
        var handler = new OnceProgressHandler(new RelayProgressHandler((progress, state) =>
        {
            dialog.Dispatcher?.Invoke(() =>
            {
                dialog.ProgressValueChanged(this, new ProgressChangedEventArgs(progress, state));
            }, DispatcherPriority.Send);
        }));
        
        // The UI thread's culture is captured here and applied on the worker thread, so both run
        // with the same culture.
        var currentCulture = Thread.CurrentThread.CurrentCulture;
        List<SpiEncoderMessage> spiEncoderMessages = new();
        
        var loadTask = new Task(() =>
                                {
                                    Thread.CurrentThread.CurrentCulture = currentCulture;
                                    Thread.CurrentThread.CurrentUICulture = currentCulture;
                                    
                                    try
                                    {
                                        // 將工作丟到主線程，防止Linq中途因其他線程更改集合造成Exception。
                                        window.Dispatcher?.Invoke(() =>
                                        {
                                            try
                                            {
                                                // Further drops are refused while the files are
                                                // being added. AllowDrop is restored once the
                                                // loop ends, whether or not it throws.
                                                viewModel.AllowDrop = false;
                                                voiceSection_Add.BackupSections();

                                                // Progress from the loop is mapped into 0 to 99
                                                // through a provider sized by the file count. The
                                                // value 100 is reported only in the finally block.
                                                var itemsProgressProvider 
                                                    = new MultiTaskProgressProvider(fileList.Length,
                                                                                    new RangeProgressHandler(handler, 0, 99));
                                                foreach (var csvPath in fileList)
                                                {
                                                    // The wrapper is created before the filters, so a
                                                    // skipped file still takes its slot from the
                                                    // provider.
                                                    var progressHandler = itemsProgressProvider.CreateWrapperHandlerForTask();
                                                    var extension = System.IO.Path.GetExtension(csvPath);

                                                    // A file is skipped when it has an extension that no
                                                    // configured entry contains, using a lowercase
                                                    // ordinal substring search. For example, "x.ABC"
                                                    // yields ".ABC", which is searched as ".abc". A file
                                                    // with no extension passes this filter.
                                                    if (!string.IsNullOrEmpty(extension) &&
                                                        Settings.DropVoiceFileExtensions
                                                                .All(voiceExtension => voiceExtension.IndexOf(extension.ToLower(), StringComparison.Ordinal) == -1))
                                                        continue;

                                                    // CanExecute is checked per file; if it turns false
                                                    // partway, the remaining files are skipped but the
                                                    // loop still runs to its end.
                                                    if (!voiceSection_Add.CanExecute(this))
                                                        continue;
                                                    
                                                    // The window's load timer is paused around each
                                                    // AddVoices call and restarted in finally, even when
                                                    // the call throws.
                                                    GuiFactory.LoadTimerStop(window);
                                                    try
                                                    {
                                                        // Each file is added on its own at the insert index
                                                        // kept by the drag helper, and messages are appended
                                                        // to spiEncoderMessages.
                                                        voiceSection_Add.AddVoices([csvPath],
                                                                                   OnDragControl.InsertIndex,
                                                                                   progressHandler,
                                                                                   tokenSource,
                                                                                   window,
                                                                                   spiEncoderMessages);
                                                    }
                                                    finally
                                                    {
                                                        GuiFactory.LoadTimerStart(window);
                                                    }
                                                }
                                            }
                                            finally
                                            {
                                                // Runs even when a file throws. The one backup taken
                                                // before the loop is therefore paired with one
                                                // PushAction, drops are re-enabled and the bar
                                                // reaches 100.
                                                voiceSection_Add.PushAction();
                                                viewModel.AllowDrop = true;
                                                handler.ProgressChange(100);
                                            }
                                            
                                        }, DispatcherPriority.Send);
                                        
                                        dialog.Dispatcher?.Invoke(() =>
                                        {
                                            dialog?.EnforceClose();
                                        }, DispatcherPriority.Send);
                                    }
                                    catch (Exception e)
                                    {
                                        // This catch runs on the worker thread, so closing the
                                        // dialog and showing the error are queued to the
                                        // dispatcher, and the token is cancelled.
                                        dialog?.Dispatcher?.BeginInvoke(() =>
                                                                      {
                                                                          dialog?.EnforceClose();
                                                                          window?.Also(MessageBoxFactory.ErrorMessageBoxShow, e.Message);
                                                                          window?.UpdateLayout();
                                                                      }, DispatcherPriority.Send);

                                        tokenSource?.Cancel();
                                    }
                                }, tokenSource.Token);
        
        // Starting the task on ContentRendered makes the dialog visible before loading begins.
        // ShowDialog blocks until the dialog is closed.
        dialog.ContentRendered += (sender, args) => { loadTask.Start(); };
        dialog?.ShowDialog();

        // Collected messages appear in their own modal window only after the progress dialog has
        // closed.
        if (spiEncoderMessages.Count != 0)
        {
            new NormalMessageWindow()
            {
                Title = "SPI_Encoder",
                Icon = window.Icon,
                ItemsSource = spiEncoderMessages,
                Owner = window,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            }.ShowDialog();
        }
    }

    /// <summary>
    /// Delete runs the remove command only when the view model has one and its CanExecute returns
    /// true for this grid.
    /// </summary>
    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        base.OnPreviewKeyDown(e);
        if (e.Key == Key.Delete && (DataContext as ViewModel).Transform(vm =>
        {
            return vm != null && vm.Commands.ContainsKey(MenuItemType.VoiceSection_Remove) && vm.Commands[MenuItemType.VoiceSection_Remove].Command.CanExecute(this);
        }))
        {
            (DataContext as ViewModel).Transform(vm => vm.Commands[MenuItemType.VoiceSection_Remove].Command)
                .Also(x => x.Execute(this));
        }
    }

    /// <summary>
    /// The cell-level drag events are forwarded unchanged to the shared drag helper.
    /// </summary>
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
        // Each drag entering the grid starts with InsertIndex at -1, so an index left over from an
        // earlier drag is not reused by OnDrop.
        OnDragControl.InsertIndex = -1;
        base.OnDragEnter(e);
    }
}
