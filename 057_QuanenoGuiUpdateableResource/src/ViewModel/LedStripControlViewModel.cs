/*
 * Backs a table of LED strip files. It keeps the default encode format, color order, alignment and
 * padding used for newly added files, and turns table events (selection, drag and drop, double
 * click, button and dropdown clicks) into edits of LedStripModel rows. The selection-changed
 * command caches the grid's selected rows in SelectList. The per-cell handlers then apply a chosen
 * value to each selected row whose Exists flag is set and mark the project dirty through
 * ProjectDataService. Adding, replacing, removing and reordering files is handed to
 * ProjectDataService, whose error callback fills a dictionary that is shown in a message box.
 * Sentence selection from another table arrives through DataService.SentenceSelectionChanged and
 * gates the insert-sentence command.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quaneno.Bin.UpdateableResource.Enum;
using Quaneno.Core;
using Quaneno.Gui.UpdateableResource.Data.DialogInfo;
using Quaneno.Gui.UpdateableResource.Dependencies;
using Quaneno.Gui.UpdateableResource.Enum;
using Quaneno.Gui.UpdateableResource.Model;
using Quaneno.Gui.UpdateableResource.Service;
using Quaneno.Gui.UpdateableResource.Utils;
using Quaneno.Gui.Wpf.Core.Mvvm;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.Gui.UpdateableResource.ViewModel
{
    public class LedStripControlViewModel : ViewModelBase
    {
        public LedStripControlViewModel(ProjectDataService dataService, DialogService dialogService)
        {
            DataService = dataService;
            DialogService = dialogService;
            // The view model binds to the same collection object the data service holds, so rows
            // the service adds, removes or moves appear here without reassignment.
            LedStripCollection = dataService.LedStripCollection;
            PaddingList = dataService.GetPaddingSupportList();
            // Fills the encode format and color order lists and their defaults before the view
            // binds to them.
            Initialize();

            // Only CanInsertSentence reads the stored sentence-table selection. It stays null
            // until the event first fires, so insert is disabled until then.
            DataService.SentenceSelectionChanged += (s, items) => { _sentenceTableSelectItems = items; };
        }

        public ProjectDataService DataService { get; private set; }
        public DialogService DialogService { get; private set; }
        /// <summary>
        /// Holds the grid's live SelectedItems list as set by SelectChangeFunction. It is null
        /// until the first selection change, and every bulk edit handler returns early in that
        /// case.
        /// </summary>
        public IList SelectList { get; set; }
        /// <summary>
        /// This initial empty collection is replaced in the constructor by the data service's
        /// collection.
        /// </summary>
        private ObservableCollection<LedStripModel> _ledStripCollection = new ObservableCollection<LedStripModel>();
        private IList _sentenceTableSelectItems;


        /// <summary>
        /// Padding values offered in the dropdowns, taken from the data service's supported list.
        /// </summary>
        public List<int> PaddingList
        {
            get => _paddingList;
            set
            {
                _paddingList = value;
                RaisePropertyChanged(nameof(PaddingList));
            }
        }

        private List<int> _paddingList;

        /// <summary>
        /// Together with Padding, this is the default that Add passes to AddLedStripFile for new
        /// files. Changing it does not touch rows already in the table.
        /// </summary>
        public bool IsAlignment
        {
            get => _isAlignment;
            set
            {
                _isAlignment = value;
                RaisePropertyChanged(nameof(IsAlignment));
            }
        }
        private bool _isAlignment;

        public int Padding
        {
            get => _padding;
            set
            {
                _padding = value;
                RaisePropertyChanged(nameof(Padding));
            }
        }
        private int _padding;

        public ObservableCollection<LedStripModel> LedStripCollection
        {
            get => _ledStripCollection;
            set
            {
                _ledStripCollection = value;
                RaisePropertyChanged("LedStripCollection");
            }
        }

        /// <summary>
        /// Choices for the default encode format shown above the table; InitializeEncodeFormat sets
        /// it to three fixed values.
        /// </summary>
        public List<ActionEncodingLEDStripFormat> EncodeFormatCollection
        {
            get => _encodeFormatCollection;
            set
            {
                _encodeFormatCollection = value;
                RaisePropertyChanged(nameof(EncodeFormatCollection));
            }
        }
        private List<ActionEncodingLEDStripFormat> _encodeFormatCollection;
        public List<ActionEncodingColorOrder> ColorOrderCollection
        {
            get => _colorOrderCollection;
            set
            {
                _colorOrderCollection = value;
                RaisePropertyChanged(nameof(ColorOrderCollection));
            }
        }
        private List<ActionEncodingColorOrder> _colorOrderCollection;
        public ActionEncodingLEDStripFormat EncodeFormat
        {
            get => _encodeFormat;
            set
            {
                _encodeFormat = value;
                RaisePropertyChanged(nameof(EncodeFormat));
            }
        }
        private ActionEncodingLEDStripFormat _encodeFormat;
        public ActionEncodingColorOrder ColorOrder
        {
            get => _colorOrder;
            set
            {
                _colorOrder = value;
                RaisePropertyChanged(nameof(ColorOrder));
            }
        }
        private ActionEncodingColorOrder _colorOrder;
        /// <summary>
        /// A separate list copy for the per-row cells, made with ToList, so the cell dropdowns and
        /// the default dropdown never share one list instance.
        /// </summary>
        public List<ActionEncodingLEDStripFormat> CellEncodeFormatCollection
        {
            get => _cellEncodeFormatCollection;
            set
            {
                _cellEncodeFormatCollection = value;
                RaisePropertyChanged(nameof(CellEncodeFormatCollection));
            }
        }
        private List<ActionEncodingLEDStripFormat> _cellEncodeFormatCollection;

        public List<ActionEncodingColorOrder> CellColorOrderCollection
        {
            get => _cellColorOrderCollection;
            set
            {
                _cellColorOrderCollection = value;
                RaisePropertyChanged(nameof(CellColorOrderCollection));
            }
        }
        private List<ActionEncodingColorOrder> _cellColorOrderCollection;

        /// <summary>
        /// Each command property creates its RelayCommand on the first get and returns the same
        /// instance afterwards.
        /// </summary>
        public ICommand DataGridDragOverCommand
        {
            get { return _dataGridDragOverCommand ?? (_dataGridDragOverCommand = new RelayCommand<DragEventArgs>(DataGridDragOverFunction)); }
        }
        private RelayCommand<DragEventArgs> _dataGridDragOverCommand;

        public ICommand DataGridDropCommand
        {
            get { return _dataGridDropCommand ?? (_dataGridDropCommand = new RelayCommand<DragEventArgs>(DataGridDropFunction)); }
        }
        private RelayCommand<DragEventArgs> _dataGridDropCommand;

        public ICommand AddCommand
        {
            get { return _addAudioCommand ?? (_addAudioCommand = new RelayCommand(AddFunction)); }
        }
        private RelayCommand _addAudioCommand;

        public ICommand RemoveCommand
        {
            // The command parameter is the DataGrid itself, so both the can-execute check and the
            // action read its current SelectedItems.
            get { return _removeAudioCommand ?? (_removeAudioCommand = new RelayCommand<DataGrid>(RemoveFunction, CanRemove)); }
        }
        private RelayCommand<DataGrid> _removeAudioCommand;

        public ICommand UpCommand
        {
            get { return _upAudioCommand ?? (_upAudioCommand = new RelayCommand<DataGrid>(UpFunction, CanUp)); }
        }
        private RelayCommand<DataGrid> _upAudioCommand;

        public ICommand DownCommand
        {
            get { return _downAudioCommand ?? (_downAudioCommand = new RelayCommand<DataGrid>(DownAudioFunction, CanDownAudio)); }
        }
        private RelayCommand<DataGrid> _downAudioCommand;

        public ICommand SelectionDataChangedCommand
        {
            get { return _selectionDataChangedCommand ?? (_selectionDataChangedCommand = new RelayCommand<SelectionChangedEventArgs>(SelectChangeFunction)); }
        }
        private RelayCommand<SelectionChangedEventArgs> _selectionDataChangedCommand;
        public ICommand DataGridMouseDoubleClickCommand
        {
            get { return _dataGridMouseDoubleClickCommand ?? (_dataGridMouseDoubleClickCommand = new RelayCommand<MouseButtonEventArgs>(DataGridMouseDoubleClick)); }
        }
        private RelayCommand<MouseButtonEventArgs> _dataGridMouseDoubleClickCommand;

        public ICommand AddSentenceCommand
        {
            get { return _addSentenceCommand ?? (_addSentenceCommand = new RelayCommand<DataGrid>(AddSentenceFunction, CanAddSentence)); }
        }
        private RelayCommand<DataGrid> _addSentenceCommand;

        public ICommand InsertSentenceCommand
        {
            get { return _insertSentenceCommand ?? (_insertSentenceCommand = new RelayCommand<DataGrid>(InsertSentenceFunction, CanInsertSentence)); }
        }
        private RelayCommand<DataGrid> _insertSentenceCommand;

        public ICommand PaddingPreviewMouseDownCommand
        {
            get { return _paddingPreviewMouseDownCommand ?? (_paddingPreviewMouseDownCommand = new RelayCommand<MouseButtonEventArgs>(PaddingPreviewMouseDownFunction)); }
        }
        private RelayCommand<MouseButtonEventArgs> _paddingPreviewMouseDownCommand;

        public ICommand PaddingCellValueChangedCommand
        {
            get { return _paddingCellValueChangedCommand ?? (_paddingCellValueChangedCommand = new RelayCommand<RoutedPropertyChangedEventArgs<int>>(PaddingCellValueChangedFunction)); }
        }
        private RelayCommand<RoutedPropertyChangedEventArgs<int>> _paddingCellValueChangedCommand;

        public ICommand IsAlignmentClickCommand
        {
            get { return _isAlignmentClickCommand ?? (_isAlignmentClickCommand = new RelayCommand<RoutedEventArgs>(IsAlignmentClickFunction)); }
        }
        private RelayCommand<RoutedEventArgs> _isAlignmentClickCommand;

        public ICommand AlignmentCellClickCommand
        {
            get { return _alignmentCellClickCommand ?? (_alignmentCellClickCommand = new RelayCommand<RoutedEventArgs>(AlignmentCellClickFunction)); }
        }
        private RelayCommand<RoutedEventArgs> _alignmentCellClickCommand;

        public ICommand EncodeFormatPreviewMouseDownCommand
        {
            get { return _encodeFormatPreviewMouseDownCommand ?? (_encodeFormatPreviewMouseDownCommand = new RelayCommand<MouseButtonEventArgs>(EncodeFormatPreviewMouseDownFunction)); }
        }
        private RelayCommand<MouseButtonEventArgs> _encodeFormatPreviewMouseDownCommand;

        public ICommand ColorOrderPreviewMouseDownCommand
        {
            get { return _colorOrderPreviewMouseDownCommand ?? (_colorOrderPreviewMouseDownCommand = new RelayCommand<MouseButtonEventArgs>(ColorOrderPreviewMouseDownFunction)); }
        }
        private RelayCommand<MouseButtonEventArgs> _colorOrderPreviewMouseDownCommand;

        /// <summary>
        /// Sets the color order of every selected existing row to the clicked dropdown item. The
        /// item's DataContext is turned into text and parsed back to ActionEncodingColorOrder, so a
        /// context that is not one of its values returns without changes.
        /// </summary>
        private void ColorOrderPreviewMouseDownFunction(MouseButtonEventArgs e)
        {
            // 이벤트가 일어난 UI 요소의 FrameworkElement.DataContext 를 가져옵니다.
            var elem = e.Source as FrameworkElement;
            if (elem == null) return;

            if (!System.Enum.TryParse(elem.DataContext.ToString(), out ActionEncodingColorOrder colorOrderType)) return;

            if (SelectList == null) return;

            var selectedItems = SelectList.Cast<LedStripModel>();
            if (selectedItems == null) return;

            // isChanged keeps the project from being marked dirty when nothing was written, e.g.
            // when all selected rows have Exists false.
            var isChanged = false;
            foreach (var item in selectedItems)
            {
                if (!item.Exists) continue;

                item.ColorOrder = colorOrderType;
                isChanged = true;
            }

            if (isChanged) DataService.ProjectIsDirty(this);
        }

        /// <summary>
        /// Same flow as the color order handler: parse the clicked item's DataContext as an
        /// ActionEncodingLEDStripFormat and write it to each selected row whose Exists is true.
        /// </summary>
        private void EncodeFormatPreviewMouseDownFunction(MouseButtonEventArgs e)
        {
            // 이벤트가 일어난 UI 요소의 FrameworkElement.DataContext 를 가져옵니다.
            var elem = e.Source as FrameworkElement;
            if (elem == null) return;

            if (!System.Enum.TryParse(elem.DataContext.ToString(), out ActionEncodingLEDStripFormat encodeFormatType)) return;

            if (SelectList == null) return;

            var selectedItems = SelectList.Cast<LedStripModel>();
            if (selectedItems == null) return;

            var isChanged = false;
            foreach (var item in selectedItems)
            {
                if (!item.Exists) continue;

                item.EncodeFormat = encodeFormatType;
                isChanged = true;
            }

            if (isChanged) DataService.ProjectIsDirty(this);
        }
        /// <summary>
        /// Only marks the project dirty; the new padding value itself is not copied anywhere here.
        /// </summary>
        private void PaddingCellValueChangedFunction(RoutedPropertyChangedEventArgs<int> e)
        {
            DataService.ProjectIsDirty(this);
        }
        private void AlignmentCellClickFunction(RoutedEventArgs e)
        {
            DataService.ProjectIsDirty(this);
        }
        /// <summary>
        /// Copies the alignment checkbox state to each selected existing row. An indeterminate
        /// checkbox (IsChecked null) is ignored, which also makes the bool cast below succeed.
        /// </summary>
        private void IsAlignmentClickFunction(RoutedEventArgs e)
        {
            var elem = e.Source as CheckBox;
            if (elem == null) return;
            var isChecked = elem.IsChecked;
            if (isChecked == null) return;


            if (SelectList == null) return;
            var selectedItems = SelectList.Cast<LedStripModel>();
            if (selectedItems == null) return;

            var isChanged = false;
            foreach (var item in selectedItems)
            {
                if (!item.Exists) continue;

                item.IsAlignment = (bool)isChecked;
                isChanged = true;
            }

            if (isChanged) DataService.ProjectIsDirty(this);
        }
        /// <summary>
        /// Parses the clicked dropdown item's DataContext as an int padding and applies it to the
        /// selection. Any exception from parsing or applying is caught and its message only stored
        /// in a local, so no error reaches the UI.
        /// </summary>
        private void PaddingPreviewMouseDownFunction(MouseButtonEventArgs e)
        {
            try
            {
                // 이벤트가 일어난 UI 요소의 FrameworkElement.DataContext 를 가져옵니다.
                var elem = e.Source as FrameworkElement;
                if (elem == null) return;

                if (!int.TryParse(elem.DataContext.ToString(), out int padding)) return;            
                ChangedPadding(padding);
            }
            catch (Exception exception)
            {
                var error = exception.Message;
            }
        }

        /// <summary>
        /// Only rows with Exists and IsAlignment both true get the padding. For example, with three
        /// selected rows where one has alignment off and one does not exist, only one row changes.
        /// Unlike the other handlers, the project is marked dirty even when no row was updated.
        /// </summary>
        private void ChangedPadding(int padding)
        {
            if (SelectList == null) return;
            var selectedItems = SelectList.Cast<LedStripModel>();
            if (selectedItems == null) return;


            foreach (var item in selectedItems)
            {
                if (!item.Exists) continue;
                if (!item.IsAlignment) continue;
                item.Padding = padding;
            }

            DataService.ProjectIsDirty(this);
        }


        // _selectionDataChangedCommand
        private void SelectChangeFunction(SelectionChangedEventArgs e)
        {
            // 이벤트가 일어난 UI 요소를 가져옵니다.
            var elem = e.Source as DataGrid;
            if (elem == null) return;

            // Stores a reference to the grid's live SelectedItems rather than a copy, so later
            // reads see the grid's current selection.
            SelectList = elem.SelectedItems;
        }

        // _addSentenceCommand
        private bool CanAddSentence(DataGrid e)
        {
            // A null grid yields a null list through the null-conditional, which disables the
            // command.
            var selectList = e?.SelectedItems;
            if (selectList == null) return false;
            if (selectList.Count == 0) return false;

            return true;
        }

        // _insertSentenceCommand
        private bool CanInsertSentence(DataGrid e)
        {
            // Insert needs rows selected both in this grid and in the sentence table reported by
            // the data service.
            var selectList = e?.SelectedItems;
            if (selectList == null) return false;
            if (selectList.Count == 0) return false;

            if (_sentenceTableSelectItems == null) return false;
            if (_sentenceTableSelectItems.Count <= 0) return false;
            return true;
        }

        // _addSentenceCommand
        private void AddSentenceFunction(DataGrid e)
        {
            ChangeSentence(SentenceChangeType.AddSentence, e);
        }

        // _insertSentenceCommand
        private void InsertSentenceFunction(DataGrid e)
        {
            ChangeSentence(SentenceChangeType.InsertSentence, e);
        }


        /// <summary>
        /// The selection is copied into a typed list before it goes to the data service.
        /// SentenceChangeType.Unknow is rejected here so the service never receives it.
        /// </summary>
        private void ChangeSentence(SentenceChangeType changeAction, DataGrid dataGrid)
        {
            if (dataGrid?.SelectedItems == null) return;
            if (changeAction == SentenceChangeType.Unknow) return;

            List<LedStripModel> selectList = dataGrid.SelectedItems.Cast<LedStripModel>().ToList();

            DataService.SentenceChange(this, changeAction, SectionType.LedStrip, selectList);
        }

        /// <summary>
        /// Builds the file dialog settings: a combined filter for both extensions first, then
        /// CSV-only and LEDSTR-only entries. Multi-select is on, and callers may override Title and
        /// MultiSelect afterwards.
        /// </summary>
        private OpenFileInfo GetOpenFileInfo()
        {
            return new OpenFileInfo()
            {
                Title = "Add LED Strip Files",
                Filter = string.Format("LED Strip Files ({0};{1})|{0};{1}|", "*.csv", "*.ledstr")
                         + string.Format("CSV Files ({0})|{0}|", "*.csv")
                         + string.Format("LEDSTR Files ({0})|{0}", "*.ledstr"),
                RestoreDirectory = true,
                MultiSelect = true
            };
        }

        private void DataGridMouseDoubleClick(MouseButtonEventArgs e)
        {
            // Reacts only when the left button is pressed during the double click.
            if (e.LeftButton != MouseButtonState.Pressed) return;

            // 이벤트가 일어난 UI 요소를 가져옵니다.
            var uiElement = e.Source as FrameworkElement;
            if (uiElement == null) return;

            var mousePositionInRelationToUiElement = e.GetPosition(uiElement);

            // Hit-tests the pointer position to find the DataGridCell under the mouse, because the
            // event source is the grid rather than the cell.
            var cell = UiHelpers.TryFindFromPoint<DataGridCell>(uiElement, mousePositionInRelationToUiElement);
            if (cell == null) return;


            var column = cell.Column;
            var controlName = ControlNameDependency.GetControlName(column);
            // Only a cell whose column carries the attached control name "filename", compared in
            // lower case, opens the replace dialog.
            if (controlName?.ToLower() != "filename") return;

            var ledStrip = cell.DataContext as LedStripModel;
            if (ledStrip == null) return;

            var openFileInfo = GetOpenFileInfo();
            openFileInfo.Title = "Change File";
            openFileInfo.MultiSelect = false;
            // MultiSelect was turned off above, so only files[0] is used as the replacement for
            // this row.
            if (!DialogService.OpenFileDialog(this, openFileInfo, out var files)) return;

            Dictionary<string, string> errorMessage = null;

            // Shows a wait cursor while the service loads the file; passing null to SetCursor ends
            // the override.
            Mouse.SetCursor(Cursors.Wait);
            var isSuccess = DataService.ChangeLedStripFile(m => { errorMessage = m; }, files[0], ledStrip);
            Mouse.SetCursor(null);

            if (isSuccess) return;

            // A failure with no error entries shows nothing. Otherwise all messages are joined,
            // one per line.
            if (errorMessage == null) return;
            if (errorMessage.Values.Count <= 0) return;

            var message = string.Join(" \r\n", errorMessage.Values);
            var caption = "Error Message";
            DialogService.ShowMessageBox(this, message, caption, MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        private void DataGridDragOverFunction(DragEventArgs e)
        {
            // Accepts the drag if any dropped path ends with .csv or .ledstr in any letter case.
            // For example, a.txt with b.CSV gives Copy. A non-file drag yields null from GetData,
            // which the null-coalescing turns into false.
            var isVideoFile = ((string[])e.Data.GetData(DataFormats.FileDrop))?.Any(file =>
            {
                return file.ToLower().EndsWith(".csv") ||
                       file.ToLower().EndsWith(".ledstr");
            }) ?? false;

            e.Effects = isVideoFile ? DragDropEffects.Copy : DragDropEffects.None;

            // Handled is set only when the drag is refused, so an accepted drag keeps routing
            // normally.
            if (isVideoFile) return;
            e.Handled = true;
        }

        private void DataGridDropFunction(DragEventArgs e)
        {
            try
            {
                // Keeps only the supported extensions, e.g. [a.csv, b.txt, c.LEDSTR] becomes
                // [a.csv, c.LEDSTR]. Any exception during the drop is caught and discarded.
                var fileList = ((string[])e.Data.GetData(DataFormats.FileDrop))?.ToList();
                if (fileList == null) return;
                var list = fileList.Where(file =>
                                                 file.ToLower().EndsWith(".csv") ||
                                                 file.ToLower().EndsWith(".ledstr"))
                    .ToList();
                if (list == null || list.Count <= 0) return;

                Add(list);
            }
            catch (Exception exception)
            {
                var errorMessage = exception.Message;
            }
        }


        private void AddFunction()
        {
            var openFileInfo = GetOpenFileInfo();

            // Uses the multi-select dialog settings unchanged, then shares the same Add path as
            // drag and drop.
            if (!DialogService.OpenFileDialog(this, openFileInfo, out var fileList)) return;

            Add(fileList);
        }

        /// <summary>
        /// Sends the file list to AddLedStripFile together with the current defaults (EncodeFormat,
        /// ColorOrder, IsAlignment, Padding). Errors the service reports through the callback are
        /// shown with a caption read from the message resource dictionary.
        /// </summary>
        private void Add(List<string> fileList)
        {
            if (fileList == null || fileList.Count <= 0) return;

            var dataService = DataService;
            var dialogService = DialogService;

            Dictionary<string, string> errorMessage = null;

            Mouse.SetCursor(Cursors.Wait);
            var isSuccess = dataService.AddLedStripFile(m => { errorMessage = m; }, fileList, EncodeFormat, ColorOrder, IsAlignment, Padding);
            Mouse.SetCursor(null);

            if (isSuccess) return;

            if (errorMessage == null) return;
            if (errorMessage.Values.Count <= 0) return;

            var message = string.Join(" \r\n", errorMessage.Values);
            var caption = DataService.MessageResourceDictionary["UDRUiM0001"].ToString();
            dialogService.ShowMessageBox(this, message, caption, MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        private bool CanRemove(DataGrid e)
        {
            // With a null grid or selection the comparison becomes null > 0, which is false, so
            // the command is disabled.
            return e?.SelectedItems?.Count > 0;
        }

        private void RemoveFunction(DataGrid e)
        {
            var dataService = DataService;
            var dialogService = DialogService;

            var selectList = e?.SelectedItems;
            if (selectList == null || selectList.Count <= 0) return;

            // The selected rows are copied into an array before the selection is cleared, because
            // SelectedItems is the grid's live list and clearing it would empty the rows to
            // remove.
            var list = new LedStripModel[selectList.Count];
            selectList.CopyTo(list, 0);

            selectList.Clear();

            Dictionary<string, string> errorMessage = null;
            var isSuccess = dataService.RemoveLedStripFile(m => { errorMessage = m; }, list.ToList());
            // Refreshes the grid's view after the service has removed the rows, even if the
            // removal failed.
            e?.Items?.Refresh();

            if (isSuccess) return;

            if (errorMessage == null) return;
            if (errorMessage.Values.Count <= 0) return;

            var message = string.Join(" \r\n", errorMessage.Values);
            var caption = DataService.MessageResourceDictionary["UDRUiM0001"].ToString();
            dialogService.ShowMessageBox(this, message, caption, MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        /// <summary>
        /// Disables Up when any selected row is already at index 0. For example, rows 0 and 3
        /// selected gives false, while rows 2 and 3 gives true.
        /// </summary>
        private bool CanUp(DataGrid e)
        {
            var selectedList = e?.SelectedItems;
            if (selectedList == null) return false;
            if (selectedList.Count == 0) return false;

            var files = LedStripCollection;
            return selectedList.Cast<object>()
                .Select(item => item as LedStripModel)
                .Select(file => files.IndexOf(file))
                .ToList().All(value => value != 0);
        }

        private void UpFunction(DataGrid e)
        {
            if (e == null) return;

            var dataService = DataService;
            var audioCollection = LedStripCollection;

            // Turns the selected rows into their positions in the shared collection. The rows come
            // in selection order, e.g. selecting row 5 and then row 2 gives [5, 2].
            var indexList = e.SelectedItems
                .Cast<object>()
                .Select(file => file as LedStripModel)
                .Select(file => audioCollection.IndexOf(file))
                .ToList();

            // Sorting ascending passes [2, 5] for that example to MoveSectionFile, with true
            // meaning the upward direction used here.
            indexList.Sort();
            dataService.MoveSectionFile(SectionType.LedStrip, indexList, true);
            // Re-raises the collection property so the bindings re-read it, and gives focus back
            // to the grid so the selection stays usable from the keyboard.
            RaisePropertyChanged("LedStripCollection");
            e.Focus();
        }

        /// <summary>
        /// Disables Down when any selected row is the last one, at index Count - 1.
        /// </summary>
        private bool CanDownAudio(DataGrid e)
        {
            var selectedList = e?.SelectedItems;
            if (selectedList == null) return false;
            if (selectedList.Count == 0) return false;

            var files = LedStripCollection;
            return selectedList.Cast<object>()
                .Select(item => item as LedStripModel)
                .Select(file => files.IndexOf(file))
                .ToList().All(value => value != files.Count - 1);
        }

        private void DownAudioFunction(DataGrid e)
        {
            if (e == null) return;

            var dataService = DataService;
            var selectedList = e.SelectedItems;
            var audioCollection = LedStripCollection;

            var indexList = selectedList.Cast<object>()
                .Select(file => file as LedStripModel)
                .Select(file => audioCollection.IndexOf(file))
                .ToList();

            // Sort then Reverse gives descending order, e.g. [2, 5] becomes [5, 2], before the
            // downward move (false) is requested.
            indexList.Sort();
            indexList.Reverse();
            dataService.MoveSectionFile(SectionType.LedStrip, indexList, false);
            RaisePropertyChanged("LedStripCollection");
            e.Focus();
        }




        /// <summary>
        /// Runs once from the constructor; the encode format list must exist before its cell copy
        /// is made, and the same holds for color order.
        /// </summary>
        private void Initialize()
        {
            InitializeEncodeFormat();
            InitializeColorOrder();
        }

        private void InitializeEncodeFormat()
        {
            // Three fixed encode formats are offered, and the default starts at FormatUnknown.
            EncodeFormatCollection = new List<ActionEncodingLEDStripFormat>(){ ActionEncodingLEDStripFormat.FormatUnknown, 
                                                                               ActionEncodingLEDStripFormat.FormatRS232, 
                                                                               ActionEncodingLEDStripFormat.FormatSPI };
            EncodeFormat = ActionEncodingLEDStripFormat.FormatUnknown;
            CellEncodeFormatCollection = EncodeFormatCollection.ToList();
        }

        private void InitializeColorOrder()
        {
            // The color order choices are every value of the enum, in declaration order; the
            // default is ColorOrderRGB.
            var colorOrderCollection = System.Enum.GetValues(typeof(ActionEncodingColorOrder)).Cast<ActionEncodingColorOrder>().ToList();
            ColorOrderCollection = colorOrderCollection;
            ColorOrder = ActionEncodingColorOrder.ColorOrderRGB;
            CellColorOrderCollection = ColorOrderCollection.ToList();
        }
    }
}
