/*
 * Backs the action-file grid. It holds the data service's ActionCollection and exposes the
 * commands the view binds to: adding files by dialog or drag-and-drop, removing them, moving them
 * up or down, replacing one file by double-click, adding or inserting sentences, and setting
 * alignment and padding on the selected rows. Changes to the list go through ProjectDataService,
 * which reports failures through a callback dictionary whose values are shown in an error message
 * box. Edits made straight to the models only call ProjectIsDirty. Selection comes from two
 * places: SelectList, set when the grid selection changes, and the sentence-table selection pushed
 * by the service's SentenceSelectionChanged event.
 */
using Quaneno.Bin.UpdateableResource.Enum;
using Quaneno.Gui.UpdateableResource.Data;
using Quaneno.Gui.UpdateableResource.Data.DialogInfo;
using Quaneno.Gui.UpdateableResource.Dependencies;
using Quaneno.Gui.UpdateableResource.Enum;
using Quaneno.Gui.UpdateableResource.Model;
using Quaneno.Gui.UpdateableResource.Service;
using Quaneno.Gui.UpdateableResource.Utils;
using Quaneno.Gui.Wpf.Core.Mvvm;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.Gui.UpdateableResource.ViewModel
{
    public class ActionControlViewModel : ViewModelBase
    {
        private ObservableCollection<ActionModel> _actionCollection = new ObservableCollection<ActionModel>();
        /// <summary>
        /// Last selection reported for the sentence table. It stays null until the event first
        /// fires and is read only by CanInsertSentence.
        /// </summary>
        private IList _sentenceTableSelectItems;

        public ActionControlViewModel(ProjectDataService dataService, DialogService dialogService)
        {
            DataService = dataService;
            DialogService = dialogService;

            // Stores the service's collection instance rather than a new one, so rows the service
            // adds, removes or moves show in the grid without reassigning this property.
            ActionCollection = dataService.ActionCollection;
            // Values offered for the padding choice; PaddingPreviewMouseDownFunction parses a
            // clicked item's data context back into an int.
            PaddingList = dataService.GetPaddingSupportList();

            // Keeps the list passed by the event as it is, replacing whatever was held before.
            DataService.SentenceSelectionChanged += (s, items) => _sentenceTableSelectItems = items;
        }

        public ProjectDataService DataService { get; private set; }
        public DialogService DialogService { get; private set; }

        private bool _isAlignment;
        private int _padding;
        private List<int> _paddingList;

        /// <summary>
        /// Set by SelectChangeFunction to the grid's SelectedItems; null until the first selection
        /// change, which makes the alignment and padding handlers do nothing.
        /// </summary>
        public IList SelectList { get; set; }

        public List<int> PaddingList
        {
            get => _paddingList;
            set
            {
                _paddingList = value;
                RaisePropertyChanged("PaddingList");
            }
        }

        public ObservableCollection<ActionModel> ActionCollection
        {
            get => _actionCollection;
            set
            {
                _actionCollection = value;
                RaisePropertyChanged("ActionCollection");
            }
        }

        public bool IsAlignment
        {
            get => _isAlignment;
            set
            {
                _isAlignment = value;
                RaisePropertyChanged("IsAlignment");
            }
        }

        public int Padding
        {
            get => _padding;
            set
            {
                _padding = value;
                RaisePropertyChanged("Padding");
            }
        }

        private RelayCommand<DragEventArgs> _dataGridDragOverCommand;
        /// <summary>
        /// Each command is built on first read and cached in its field, so bindings and later reads
        /// get the same instance.
        /// </summary>
        public ICommand DataGridDragOverCommand => _dataGridDragOverCommand ?? (_dataGridDragOverCommand = new RelayCommand<DragEventArgs>(DataGridDragOverFunction));

        private RelayCommand<DragEventArgs> _dataGridDropCommand;
        public ICommand DataGridDropCommand => _dataGridDropCommand ?? (_dataGridDropCommand = new RelayCommand<DragEventArgs>(DataGridDropFunction));

        private RelayCommand _addAudioCommand;
        public ICommand AddCommand => _addAudioCommand ?? (_addAudioCommand = new RelayCommand(AddFunction));

        private RelayCommand<DataGrid> _removeAudioCommand;
        /// <summary>
        /// The commands that take the DataGrid as parameter read its SelectedItems both in their
        /// CanExecute predicate and in the action itself.
        /// </summary>
        public ICommand RemoveCommand => _removeAudioCommand ?? (_removeAudioCommand = new RelayCommand<DataGrid>(RemoveFunction, CanRemove));

        private RelayCommand<DataGrid> _upAudioCommand;
        public ICommand UpCommand => _upAudioCommand ?? (_upAudioCommand = new RelayCommand<DataGrid>(UpFunction, CanUp));

        private RelayCommand<DataGrid> _downAudioCommand;
        public ICommand DownCommand => _downAudioCommand ?? (_downAudioCommand = new RelayCommand<DataGrid>(DownAudioFunction, CanDownAudio));

        private RelayCommand<SelectionChangedEventArgs> _selectionAudioChangedCommand;
        public ICommand SelectionActionChangedCommand => _selectionAudioChangedCommand ?? (_selectionAudioChangedCommand = new RelayCommand<SelectionChangedEventArgs>(SelectChangeFunction));

        private RelayCommand<DataGrid> _addSentenceCommand;
        public ICommand AddSentenceCommand => _addSentenceCommand ?? (_addSentenceCommand = new RelayCommand<DataGrid>(AddSentenceFunction, CanAddSentence));

        private RelayCommand<DataGrid> _insertSentenceCommand;
        public ICommand InsertSentenceCommand => _insertSentenceCommand ?? (_insertSentenceCommand = new RelayCommand<DataGrid>(InsertSentenceFunction, CanInsertSentence));

        private RelayCommand<MouseButtonEventArgs> _paddingPreviewMouseDownCommand;
        public ICommand PaddingPreviewMouseDownCommand => _paddingPreviewMouseDownCommand ?? (_paddingPreviewMouseDownCommand = new RelayCommand<MouseButtonEventArgs>(PaddingPreviewMouseDownFunction));

        private RelayCommand<RoutedEventArgs> _isAlignmentClickCommand;
        public ICommand IsAlignmentClickCommand => _isAlignmentClickCommand ?? (_isAlignmentClickCommand = new RelayCommand<RoutedEventArgs>(IsAlignmentClickFunction));

        private RelayCommand<RoutedEventArgs> _alignmentCellClickCommand;
        public ICommand AlignmentCellClickCommand => _alignmentCellClickCommand ?? (_alignmentCellClickCommand = new RelayCommand<RoutedEventArgs>(AlignmentCellClickFunction));

        private RelayCommand<RoutedPropertyChangedEventArgs<int>> _paddingCellValueChangedCommand;
        public ICommand PaddingCellValueChangedCommand => _paddingCellValueChangedCommand ?? (_paddingCellValueChangedCommand = new RelayCommand<RoutedPropertyChangedEventArgs<int>>(PaddingCellValueChangedFunction));

        private RelayCommand<MouseButtonEventArgs> _dataGridMouseDoubleClickCommand;
        public ICommand DataGridMouseDoubleClickCommand => _dataGridMouseDoubleClickCommand ?? (_dataGridMouseDoubleClickCommand = new RelayCommand<MouseButtonEventArgs>(DataGridMouseDoubleClick));

        /// <summary>
        /// The cell edit itself is not handled here; this and the alignment cell handler only flag
        /// the project as changed.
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
        /// Applies the clicked checkbox's state to every selected row whose Exists is true and
        /// skips the others. With three rows selected and one missing, two are updated and the
        /// project is marked dirty; if none exist, nothing is flagged.
        /// </summary>
        private void IsAlignmentClickFunction(RoutedEventArgs e)
        {
            // Leaves when the source is not a CheckBox, when IsChecked is null (the indeterminate
            // state of a three-state box), or when no selection has been recorded yet.
            if ((e.Source is not CheckBox check) || (check.IsChecked is not { } isChecked) || SelectList is not { } selectedList)
            {
                return;
            }

            if (selectedList.Cast<ActionModel>() is not { } selectedFileList)
            {
                return;
            }

            var isChanged = false;
            foreach (var item in selectedFileList)
            {
                if (!item.Exists)
                {
                    continue;
                }

                item.IsAlignment = isChecked;
                isChanged = true;
            }

            if (isChanged)
            {
                DataService.ProjectIsDirty(this);
            }
        }

        /// <summary>
        /// The clicked element's DataContext is turned to a string and parsed, so a context of 8
        /// gives padding 8; a non-numeric context is ignored. Any exception raised here is caught
        /// and dropped.
        /// </summary>
        private void PaddingPreviewMouseDownFunction(MouseButtonEventArgs e)
        {
            try
            {
                if (e.Source is not FrameworkElement ele)
                {
                    return;
                }

                if (!int.TryParse(ele.DataContext.ToString(), out var padding))
                {
                    return;
                }

                ChangedPadding(padding);
            }
            catch (Exception error)
            {
                _ = error.Message;
            }
        }

        /// <summary>
        /// Sets padding only on rows that both exist and have alignment on. The dirty flag is
        /// raised after the loop even when no row qualified.
        /// </summary>
        private void ChangedPadding(int padding)
        {
            if (SelectList == null)
            {
                return;
            }

            var selectedFileList = SelectList.Cast<ActionModel>();
            if (selectedFileList == null)
            {
                return;
            }

            foreach (var item in selectedFileList)
            {
                if (!item.Exists || !item.IsAlignment)
                {
                    continue;
                }

                item.Padding = padding;
            }

            DataService.ProjectIsDirty(this);
        }

        /// <summary>
        /// Only selection changes raised by a DataGrid are recorded; other sources leave SelectList
        /// as it was.
        /// </summary>
        private void SelectChangeFunction(SelectionChangedEventArgs e)
        {
            if (e.Source is not DataGrid dataGrid)
            {
                return;
            }

            SelectList = dataGrid.SelectedItems;
        }

        /// <summary>
        /// Adding a sentence needs at least one selected action row; a null grid counts as no
        /// selection.
        /// </summary>
        private bool CanAddSentence(DataGrid e)
        {
            var items = e?.SelectedItems;
            if (items == null)
            {
                return false;
            }

            if (items.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same as CanAddSentence, but the sentence table must also have a non-empty selection
        /// reported through SentenceSelectionChanged.
        /// </summary>
        private bool CanInsertSentence(DataGrid e)
        {
            var items = e?.SelectedItems;
            if (items == null)
            {
                return false;
            }

            if (items.Count == 0)
            {
                return false;
            }

            if (_sentenceTableSelectItems == null)
            {
                return false;
            }

            if (_sentenceTableSelectItems.Count <= 0)
            {
                return false;
            }

            return true;
        }

        private void AddSentenceFunction(DataGrid e)
        {
            ChangeSentence(SentenceChangeType.AddSentence, e);
        }

        private void InsertSentenceFunction(DataGrid e)
        {
            ChangeSentence(SentenceChangeType.InsertSentence, e);
        }

        /// <summary>
        /// Copies the selected rows into a list and passes them to the service, tagged as the
        /// Action section. The service decides how the add or insert works; the Unknow value is
        /// refused here.
        /// </summary>
        private void ChangeSentence(SentenceChangeType changeAction, DataGrid dataGrid)
        {
            if (dataGrid?.SelectedItems == null)
            {
                return;
            }

            if (changeAction == SentenceChangeType.Unknow)
            {
                return;
            }

            var actionList = dataGrid.SelectedItems.Cast<ActionModel>().ToList();
            DataService.SentenceChange(this, changeAction, SectionType.Action, actionList);
        }

        /// <summary>
        /// Each call returns a new object, so callers may change Title or MultiSelect on it without
        /// affecting later dialogs. The default settings allow picking several *.vio files.
        /// </summary>
        private OpenFileInfo GetOpenFileInfo()
        {
            return new OpenFileInfo
            {
                Title = "Add Action Files",
                Filter = string.Format("Action Files ({0})|{0}", "*.vio"),
                RestoreDirectory = true,
                MultiSelect = true,
            };
        }

        /// <summary>
        /// Replaces the file behind one row. It hit-tests the cell under the pointer and accepts
        /// only a column whose attached control name is "filename" in any letter case, then opens a
        /// single-file dialog.
        /// </summary>
        private void DataGridMouseDoubleClick(MouseButtonEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            if (e.Source is not FrameworkElement ele)
            {
                return;
            }

            var position = e.GetPosition(ele);

            if (UiHelpers.TryFindFromPoint<DataGridCell>(ele, position) is not { } cell)
            {
                return;
            }

            if (ControlNameDependency.GetControlName(cell.Column)?.ToLower() != "filename")
            {
                return;
            }

            if (cell.DataContext is not ActionModel model)
            {
                return;
            }

            var openFileInfo = GetOpenFileInfo();
            openFileInfo.Title = "Change File";
            openFileInfo.MultiSelect = false;

            // A cancelled or failed dialog ends here; with MultiSelect off, only the first
            // returned path is used.
            if (DialogService.OpenFileDialog(this, openFileInfo, out var selectFileList) is false)
            {
                return;
            }

            Dictionary<string, string> errorMessage = null;

            // The wait cursor is shown only while the service call runs and is cleared afterwards.
            Mouse.SetCursor(Cursors.Wait);
            // The service may call the callback with a map of errors; only its values are shown,
            // and only when the call reports failure.
            var isSuccess = DataService.ChangeActionFile(callBack: (map) => errorMessage = map, selectFileList[0], model);
            Mouse.SetCursor(null);

            if (isSuccess)
            {
                return;
            }

            if (errorMessage is null)
            {
                return;
            }

            if (errorMessage.Values.Count <= 0)
            {
                return;
            }

            // Error texts are joined with " \r\n", so errors "A" and "B" appear as two lines. The
            // caption comes from the message resource dictionary.
            var message = string.Join(" \r\n", errorMessage.Values);
            var caption = DataService.MessageResourceDictionary["UDRUiM0001"].ToString();
            DialogService.ShowMessageBox(this, message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Accepts the drag when at least one dropped path ends in ".vio" in any letter case. Data
        /// that is not a file drop makes GetData return null, so canDrag becomes false. A refused
        /// drag is marked handled with no drop effect.
        /// </summary>
        private void DataGridDragOverFunction(DragEventArgs e)
        {
            var canDrag = ((string[])e.Data.GetData(DataFormats.FileDrop))?.Any(file => file.ToLower().EndsWith(".vio")) ?? false;
            e.Effects = canDrag ? DragDropEffects.Copy : DragDropEffects.None;

            if (!canDrag)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Keeps only the .vio paths from the drop, so dropping a.VIO and b.txt adds a.VIO alone.
        /// Any exception during the drop is caught and dropped.
        /// </summary>
        private void DataGridDropFunction(DragEventArgs e)
        {
            try
            {
                var fileList = ((string[])e.Data.GetData(DataFormats.FileDrop))?.ToList();
                if (fileList == null)
                {
                    return;
                }

                var validFileList = fileList.Where(file => file.ToLower().EndsWith(".vio")).ToList();
                if (validFileList == null || validFileList.Count <= 0)
                {
                    return;
                }

                Add(validFileList);
            }
            catch (Exception error)
            {
                _ = error.Message;
            }
        }

        /// <summary>
        /// Opens the multi-select .vio dialog; a false result adds nothing.
        /// </summary>
        private void AddFunction()
        {
            if (DialogService.OpenFileDialog(this, GetOpenFileInfo(), out var fileList) == false)
            {
                return;
            }

            Add(fileList);
        }

        /// <summary>
        /// New files take the view model's current IsAlignment and Padding as their starting
        /// values. A null or empty list returns before the wait cursor is set.
        /// </summary>
        private void Add(List<string> fileList)
        {
            if (fileList == null || fileList.Count <= 0)
            {
                return;
            }

            Dictionary<string, string> errorMessage = null;

            Mouse.SetCursor(Cursors.Wait);
            var isSuccess = DataService.AddActionFile(callBack: (map) => errorMessage = map, filePaths: fileList, isAlignment: IsAlignment, padding: Padding);
            Mouse.SetCursor(null);

            if (isSuccess)
            {
                return;
            }

            if (errorMessage == null)
            {
                return;
            }

            if (errorMessage.Values.Count <= 0)
            {
                return;
            }

            var message = string.Join(" \r\n", errorMessage.Values);
            var caption = DataService.MessageResourceDictionary["UDRUiM0001"].ToString();
            DialogService.ShowMessageBox(this, message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// With a null grid or selection the lifted comparison is false, so the command is
        /// disabled.
        /// </summary>
        private bool CanRemove(DataGrid e)
        {
            return e?.SelectedItems?.Count > 0;
        }

        private void RemoveFunction(DataGrid e)
        {
            if (e?.SelectedItems is not { } selectedItems)
            {
                return;
            }

            if (selectedItems.Count <= 0)
            {
                return;
            }

            // The selection is copied out before it is cleared. Clearing SelectedItems first would
            // leave nothing to pass to the service.
            var itemArray = new ActionModel[selectedItems.Count];
            selectedItems.CopyTo(itemArray, 0);

            selectedItems.Clear();

            Dictionary<string, string> errorMessage = null;

            var isSuccess = DataService.RemoveActionFile(callBack: (map) => errorMessage = map, itemArray.ToList());

            // Refreshes the grid's item view after the service has changed the collection, whether
            // or not the removal succeeded.
            e?.Items?.Refresh();

            if (isSuccess)
            {
                return;
            }

            if (errorMessage == null)
            {
                return;
            }

            if (errorMessage.Values.Count <= 0)
            {
                return;
            }

            var message = string.Join(" \r\n", errorMessage.Values);
            var caption = DataService.MessageResourceDictionary["UDRUiM0001"].ToString();
            DialogService.ShowMessageBox(this, message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Moving up is disabled when any selected row is already first. With rows 0 and 3
        /// selected, index 0 blocks the whole move.
        /// </summary>
        private bool CanUp(DataGrid e)
        {
            var items = e?.SelectedItems;
            if (items == null)
            {
                return false;
            }

            if (items.Count == 0)
            {
                return false;
            }

            var files = ActionCollection;
            return items.Cast<object>().Select(item => item as ActionModel).Select(file => files.IndexOf(file)).ToList().All(value => value != 0);
        }

        /// <summary>
        /// Row indices are sorted ascending and passed with the direction flag true.
        /// DownAudioFunction passes them descending with false, so each move works from the edge
        /// the rows are moving toward.
        /// </summary>
        private void UpFunction(DataGrid e)
        {
            if (e == null)
            {
                return;
            }

            ProjectDataService projectDataService = DataService;
            ObservableCollection<ActionModel> fileCollection = ActionCollection;
            List<int> selectedItemIndexList = e.SelectedItems.Cast<object>().Select(file => file as ActionModel).Select(file => fileCollection.IndexOf(file)).ToList();

            selectedItemIndexList.Sort();

            projectDataService.MoveSectionFile(SectionType.Action, selectedItemIndexList, true);

            // Raises a change notice for the collection so bindings re-read it after the move,
            // then puts focus back on the grid; the focus result is discarded.
            RaisePropertyChanged("ActionCollection");

            _ = e.Focus();
        }

        /// <summary>
        /// Moving down is disabled when any selected row is last. With five rows, selecting index 4
        /// disables the command.
        /// </summary>
        private bool CanDownAudio(DataGrid e)
        {
            var items = e?.SelectedItems;
            if (items == null)
            {
                return false;
            }

            if (items.Count == 0)
            {
                return false;
            }

            var audioFiles = ActionCollection;
            return items.Cast<object>().Select(item => item as ActionModel).Select(@file => audioFiles.IndexOf(file)).ToList().All(value => value != audioFiles.Count - 1);
        }

        private void DownAudioFunction(DataGrid e)
        {
            if (e == null)
            {
                return;
            }

            ProjectDataService projectDataService = DataService;
            IList selectedItems = e.SelectedItems;
            ObservableCollection<ActionModel> audioCollection = ActionCollection;
            List<int> voiceFileIndexList = selectedItems.Cast<object>().Select(@file => @file as ActionModel).Select(@file => audioCollection.IndexOf(@file)).ToList();

            // Sorted then reversed, so selected rows 1 and 3 are passed as [3, 1].
            voiceFileIndexList.Sort();
            voiceFileIndexList.Reverse();

            projectDataService.MoveSectionFile(SectionType.Action, voiceFileIndexList, false);

            RaisePropertyChanged("ActionCollection");

            e.Focus();
        }
    }
}
