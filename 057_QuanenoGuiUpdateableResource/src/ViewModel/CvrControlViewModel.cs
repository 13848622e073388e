/*
 * Backs a grid of .cvr file rows and forwards each grid action to ProjectDataService, which owns
 * the shared CvrCollection and does the adding, removing, replacing, moving and sentence work.
 * Selection reaches the handlers in two ways. The grid's SelectionChanged stores its SelectedItems
 * in SelectList, which the alignment checkbox and padding handlers act on. Most other commands
 * take the DataGrid itself as their parameter. The sentence table's selection comes in through the
 * service's SentenceSelectionChanged event and decides whether insertion is allowed. Edits call
 * ProjectIsDirty; failed service calls hand back an error dictionary whose values are shown in a
 * message box.
 */
using Quaneno.Bin.UpdateableResource.Enum;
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
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.Gui.UpdateableResource.ViewModel
{
    public class CvrControlViewModel : ViewModelBase
    {
        /// <summary>
        /// Latest sentence-table selection pushed by the data service event; it is read only by
        /// CanInsertSentence, so it stays null until the first event.
        /// </summary>
        private IList _sentenceTableSelectItems;
        private List<int> _paddingList;
        private bool _isAlignment;
        private int _padding;

        /// <summary>
        /// CvrCollection takes the service's own collection instance, so service-side edits appear
        /// in the bound grid without any copying or resyncing here.
        /// </summary>
        public CvrControlViewModel(ProjectDataService dataService, DialogService dialogService)
        {
            DataService = dataService;
            DialogService = dialogService;

            CvrCollection = dataService.CvrCollection;

            PaddingList = dataService.GetPaddingSupportList();

            DataService.SentenceSelectionChanged += DataServiceOnSentenceSelectionChanged;
        }

        private void DataServiceOnSentenceSelectionChanged(object sender, IList items)
        {
            _sentenceTableSelectItems = items;
        }

        public ProjectDataService DataService { get; private set; }

        public DialogService DialogService { get; private set; }

        /// <summary>
        /// Holds the grid's SelectedItems list as set by SelectChangeFunction; while it is null the
        /// alignment and padding handlers return without doing anything.
        /// </summary>
        public IList SelectList { get; set; }

        /// <summary>
        /// Loaded once in the constructor from the data service's list of supported padding values.
        /// </summary>
        public List<int> PaddingList
        {
            get => _paddingList;
            set
            {
                _paddingList = value;
                RaisePropertyChanged("PaddingList");
            }
        }

        /// <summary>
        /// Passed to AddCvrFile as the alignment setting for newly added files; changing it does
        /// not touch rows already in the grid.
        /// </summary>
        public bool IsAlignment
        {
            get => _isAlignment;
            set
            {
                _isAlignment = value;
                RaisePropertyChanged("IsAlignment");
            }
        }

        /// <summary>
        /// Passed to AddCvrFile together with IsAlignment as the padding for newly added files.
        /// </summary>
        public int Padding
        {
            get => _padding;
            set
            {
                _padding = value;
                RaisePropertyChanged("Padding");
            }
        }

        /// <summary>
        /// UpFunction and DownAudioFunction raise this same notification after a move so that
        /// bindings read the collection again.
        /// </summary>
        public ObservableCollection<CvrModel> CvrCollection
        {
            get => _cvrCollection;
            set
            {
                _cvrCollection = value;
                RaisePropertyChanged("CvrCollection");
            }
        }

        #region [Command]

        #region [AddContentProject Command]

        #region [DataGridDragOverFunction Command]
        private RelayCommand<DragEventArgs> _dataGridDragOverCommand;
        /// <summary>
        /// Each command is created on first access and cached in its field, so every later binding
        /// gets the same instance.
        /// </summary>
        public ICommand DataGridDragOverCommand => _dataGridDragOverCommand ?? (_dataGridDragOverCommand = new RelayCommand<DragEventArgs>(DataGridDragOverFunction));
        #endregion

        #region [DataGridDropFunction Command]
        private RelayCommand<DragEventArgs> _dataGridDropCommand;
        public ICommand DataGridDropCommand => _dataGridDropCommand ?? (_dataGridDropCommand = new RelayCommand<DragEventArgs>(DataGridDropFunction));



        #endregion
        #endregion

        #region [AddCvrProject Command]
        private RelayCommand _addAudioCommand;
        public ICommand AddCommand => _addAudioCommand ?? (_addAudioCommand = new RelayCommand(AddFunction));
        #endregion

        #region [RemoveCvrProject Command]
        private RelayCommand<DataGrid> _removeAudioCommand;
        private ObservableCollection<CvrModel> _cvrCollection = new ObservableCollection<CvrModel>();

        /// <summary>
        /// CanRemove is re-evaluated through WPF's CommandManager requery, which the CommandWpf
        /// RelayCommand hooks into, so the button state follows the grid selection.
        /// </summary>
        public ICommand RemoveCommand => _removeAudioCommand ?? (_removeAudioCommand = new RelayCommand<DataGrid>(RemoveFunction, CanRemove));

        #endregion

        #region [UpCvrProject Command]
        private RelayCommand<DataGrid> _upAudioCommand;
        public ICommand UpCommand => _upAudioCommand ?? (_upAudioCommand = new RelayCommand<DataGrid>( UpFunction, CanUp));
        #endregion

        #region [DownCvrProject Command]
        private RelayCommand<DataGrid> _downAudioCommand;
        public ICommand DownCommand => _downAudioCommand ?? (_downAudioCommand = new RelayCommand<DataGrid>(DownAudioFunction, CanDownAudio));
        #endregion

        #region [SelectionChangedFunction Command]
        private RelayCommand<SelectionChangedEventArgs> _selectionAudioChangedCommand;
        public ICommand SelectionAudioChangedCommand => _selectionAudioChangedCommand ?? (_selectionAudioChangedCommand = new RelayCommand<SelectionChangedEventArgs>(SelectChangeFunction));
        #endregion

        #region [AddSentenceCommand]
        private RelayCommand<DataGrid> _addSentenceCommand;
        public ICommand AddSentenceCommand => _addSentenceCommand ?? (_addSentenceCommand = new RelayCommand<DataGrid>(AddSentenceFunction, CanAddSentence));
        #endregion

        #region [InsertSentenceCommand]
        private RelayCommand<DataGrid> _insertSentenceCommand;
        public ICommand InsertSentenceCommand => _insertSentenceCommand ?? (_insertSentenceCommand = new RelayCommand<DataGrid>(InsertSentenceFunction, CanInsertSentence));
        #endregion

        #region [VrAdaptCellClickCommand]
        private RelayCommand<RoutedEventArgs> _vrAdaptCellClickCommand;
        public ICommand VrAdaptCellClickCommand => _vrAdaptCellClickCommand ?? (_vrAdaptCellClickCommand = new RelayCommand<RoutedEventArgs>(VrAdaptClickCellFunction));
        #endregion

        #region [PaddingPreviewMouseDownCommand]
        private RelayCommand<MouseButtonEventArgs> _paddingPreviewMouseDownCommand;
        public ICommand PaddingPreviewMouseDownCommand => _paddingPreviewMouseDownCommand ?? (_paddingPreviewMouseDownCommand = new RelayCommand<MouseButtonEventArgs>(PaddingPreviewMouseDownFunction));
        #endregion

        #region [PaddingCellValueChangedFunction Command]

        private RelayCommand<RoutedPropertyChangedEventArgs<int>> _paddingCellValueChangedCommand;
        public ICommand PaddingCellValueChangedCommand => _paddingCellValueChangedCommand ?? (_paddingCellValueChangedCommand = new RelayCommand<RoutedPropertyChangedEventArgs<int>>(PaddingCellValueChangedFunction));


        /// <summary>
        /// Only marks the project dirty; the padding value is not read or written here.
        /// </summary>
        private void PaddingCellValueChangedFunction(RoutedPropertyChangedEventArgs<int> e)
        {
            DataService.ProjectIsDirty(this);
        }

        #endregion

        #region [IsAlignmentClick Command]

        private RelayCommand<RoutedEventArgs> _isAlignmentClickCommand;
        public ICommand IsAlignmentClickCommand => _isAlignmentClickCommand ?? (_isAlignmentClickCommand = new RelayCommand<RoutedEventArgs>(IsAlignmentClickFunction));




        #endregion

        #region [AlignmentCellClickFunction]

        private RelayCommand<RoutedEventArgs> _alignmentCellClickCommand;
        public ICommand AlignmentCellClickCommand => _alignmentCellClickCommand ?? (_alignmentCellClickCommand = new RelayCommand<RoutedEventArgs>(AlignmentCellClickFunction));

        private void AlignmentCellClickFunction(RoutedEventArgs e)
        {
            DataService.ProjectIsDirty(this);
        }

        #endregion

        #region DataGrid MouseDoubleClick

        private RelayCommand<MouseButtonEventArgs> _dataGridMouseDoubleClickCommand;

        public ICommand DataGridMouseDoubleClickCommand => _dataGridMouseDoubleClickCommand ?? (_dataGridMouseDoubleClickCommand = new RelayCommand<MouseButtonEventArgs>(DataGridMouseDoubleClick));


        #endregion

        #endregion

        /// <summary>
        /// Copies the checkbox state to every selected row whose Exists is true and skips the
        /// others. A null (indeterminate) state is ignored. The project is marked dirty only if at
        /// least one row changed. Example: three rows selected, one with Exists false, box checked:
        /// two rows get IsAlignment true and the project becomes dirty.
        /// </summary>
        private void IsAlignmentClickFunction(RoutedEventArgs e)
        {
            if (!(e.Source is CheckBox checkBox))
            {
                return;
            }

            var isChecked = checkBox.IsChecked;
            if (isChecked == null)
            {
                return;
            }

            if (SelectList == null)
            {
                return;
            }

            var collections = SelectList.Cast<CvrModel>();
            if (collections == null)
            {
                return;
            }

            var changed = false;
            foreach (var collection in collections)
            {
                if (collection.Exists)
                {
                    collection.IsAlignment = isChecked.Value;
                    changed = true;
                }
            }

            if (changed)
            {
                DataService.ProjectIsDirty(this);
            }
        }

        /// <summary>
        /// The clicked element's DataContext must format as an integer. A DataContext of 4 formats
        /// as "4", parses to 4 and calls ChangedPadding(4). Text that is not numeric returns with
        /// nothing changed, and any exception thrown here, such as from a null DataContext, is
        /// caught and the handler ends.
        /// </summary>
        private void PaddingPreviewMouseDownFunction(MouseButtonEventArgs e)
        {
            try
            {
                if (!(e.Source is FrameworkElement element))
                {
                    return;
                }

                if (!int.TryParse(element.DataContext.ToString(), out var padding))
                {
                    return;
                }


                ChangedPadding(padding);
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }

        /// <summary>
        /// Sets the padding only on selected rows that both exist and have alignment enabled. The
        /// project is then marked dirty in every case where SelectList is set, even when no row
        /// qualified.
        /// </summary>
        private void ChangedPadding(int padding)
        {
            if (SelectList == null)
            {
                return;
            }

            var collections = SelectList.Cast<CvrModel>();
            if (collections == null)
            {
                return;
            }

            foreach (var collection in collections)
            {
                if (collection.Exists && collection.IsAlignment)
                {
                    collection.Padding = padding;
                }
            }

            DataService.ProjectIsDirty(this);
        }

        private void VrAdaptClickCellFunction(RoutedEventArgs e)
        {
            DataService.ProjectIsDirty(this);
        }

        /// <summary>
        /// Stores the grid's SelectedItems reference itself rather than a copy, so SelectList
        /// follows the grid's current selection.
        /// </summary>
        private void SelectChangeFunction(SelectionChangedEventArgs e)
        {
            if (!(e.Source is DataGrid dataGrid))
            {
                return;
            }

            SelectList = dataGrid.SelectedItems;
        }

        #region [AddSentenceFunction]
        /// <summary>
        /// Enabled as soon as at least one grid row is selected.
        /// </summary>
        private bool CanAddSentence(DataGrid e)
        {
            var selectedItems = e?.SelectedItems;
            if (selectedItems == null)
            {
                return false;
            }

            if (selectedItems.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Needs at least one selected grid row and also a non-empty selection in the sentence
        /// table, which arrives through the data service event.
        /// </summary>
        private bool CanInsertSentence(DataGrid e)
        {
            var selectedItems = e?.SelectedItems;
            if (selectedItems == null)
            {
                return false;
            }

            if (selectedItems.Count == 0)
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
        /// Copies the selected rows into a new list before the call, so the service gets a fixed
        /// snapshot that later selection changes cannot alter. An Unknow action returns without
        /// calling the service.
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

            var files = dataGrid.SelectedItems.Cast<CvrModel>().ToList();

            DataService.SentenceChange(this, changeAction, SectionType.Cvr, files);
        }

        #endregion

        /// <summary>
        /// The filter uses the pattern both as display text and as the match, giving
        /// "(*.cvr)|*.cvr". The double-click handler changes the title and turns multi-select off
        /// on its own copy.
        /// </summary>
        private OpenFileInfo GetOpenFileInfo()
        {
            return new OpenFileInfo
            {
                Title = "Add Cyberon Voice Recognition Files",
                Filter = string.Format("Cyberon Voice Recognition Files ({0})|{0}", "*.cvr"),
                RestoreDirectory = true,
                MultiSelect = true,
            };
        }

        #region [DataGrid MouseDoubleClick]


        /// <summary>
        /// Acts only on a left-button double click on a cell under the pointer, found by
        /// hit-testing the mouse position. The cell's column must have the attached ControlName
        /// "filename" in any letter case, and the row must be a CvrModel. It then offers a
        /// single-file dialog and replaces that row's file with the first chosen path.
        /// </summary>
        private void DataGridMouseDoubleClick(MouseButtonEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            if (!(e.Source is FrameworkElement source))
            {
                return;
            }

            var mousePosition = e.GetPosition(source);
            if (!(UiHelpers.TryFindFromPoint<DataGridCell>(source, mousePosition) is DataGridCell dataGridCell))
            {
                return;
            }

            if (ControlNameDependency.GetControlName(dataGridCell.Column)?.ToLower() != "filename")
            {
                return;
            }

            if (!(dataGridCell.DataContext is CvrModel file))
            {
                return;
            }

            var openFileInfo = GetOpenFileInfo();
            openFileInfo.Title = "Change File";
            openFileInfo.MultiSelect = false;
            if (!DialogService.OpenFileDialog(this, openFileInfo, out var filePathList))
            {
                return;
            }

            Dictionary<string, string> errorMessage = null;
            // A wait cursor is shown during the synchronous service call; setting null afterwards
            // clears the override and brings back the normal cursor.
            Mouse.SetCursor(Cursors.Wait);
            // The lambda lets the service hand back an error dictionary by assigning the captured
            // local; that dictionary is read only when the result is false.
            var result = DataService.ChangeCvrFile(m => errorMessage = m, filePathList[0], file);
            Mouse.SetCursor(null);

            if (result)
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

            // Only the dictionary values are shown, and its keys are dropped. Errors "A" and "B"
            // are joined as "A \r\nB".
            var message = string.Join(" \r\n", errorMessage.Values);
            var title = "Error Message";
            DialogService.ShowMessageBox(this, message, title, MessageBoxButton.OK, MessageBoxImage.Hand);
        }
        #endregion

        #region [AddContentProject Function]
        /// <summary>
        /// Allows a copy drop if any dropped path ends in .cvr in any letter case, so dropping
        /// a.txt with b.CVR is allowed. The event is marked handled only when the drop is refused.
        /// </summary>
        private void DataGridDragOverFunction(DragEventArgs e)
        {
            var items = (string[])e.Data.GetData(DataFormats.FileDrop);
            var result = items != null && items.Any(file => file.ToLower().EndsWith(".cvr"));

            e.Effects = result ? DragDropEffects.Copy : DragDropEffects.None;
            if (result == false)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Keeps only the .cvr paths, so from a.txt and b.CVR only b.CVR is added. If no path
        /// remains, or the drop holds no file list, nothing happens. Any exception is caught and
        /// the handler ends.
        /// </summary>
        private void DataGridDropFunction(DragEventArgs e)
        {
            try
            {
                var fileList = ((string[])e.Data.GetData(DataFormats.FileDrop))?.ToList();
                var list = fileList?.Where(file => file.ToLower().EndsWith(".cvr")).ToList();
                if (list == null || list.Count <= 0)
                {
                    return;
                }

                Add(list);
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }
        #endregion

        #region [AddCvrProject Function]
        private void AddFunction()
        {
            if (!DialogService.OpenFileDialog(this, GetOpenFileInfo(), out var fileList))
            {
                return;
            }

            Add(fileList);
        }

        /// <summary>
        /// Shared by the file dialog and drag-drop. New files get the current IsAlignment and
        /// Padding values. On failure the dialog title comes from the service's message resource
        /// dictionary.
        /// </summary>
        private void Add(List<string> fileList)
        {
            if (fileList == null || fileList.Count <= 0)
            {
                return;
            }

            Dictionary<string, string> errorMessage = null;
            Mouse.SetCursor(Cursors.Wait);
            var result = DataService.AddCvrFile(m => errorMessage = m, fileList, IsAlignment, Padding);
            Mouse.SetCursor(null);

            if (result)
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
            var title = DataService.MessageResourceDictionary["UDRUiM0001"].ToString();
            DialogService.ShowMessageBox(this, message, title, MessageBoxButton.OK, MessageBoxImage.Hand);
            return;
        }
        #endregion

        #region [RemoveCvrProject Function]
        private bool CanRemove(DataGrid e)
        {
            return e?.SelectedItems?.Count > 0;
        }

        /// <summary>
        /// The selection is copied into an array before being cleared, because Clear empties the
        /// same SelectedItems list that names the rows to remove. Items.Refresh then makes the grid
        /// re-read its rows after the service has removed them.
        /// </summary>
        private void RemoveFunction(DataGrid e)
        {
            var selectedItems = e?.SelectedItems;
            if (selectedItems == null || selectedItems.Count <= 0)
            {
                return;
            }

            var cvrArray = new CvrModel[selectedItems.Count];
            selectedItems.CopyTo(cvrArray, 0);
            selectedItems.Clear();

            Dictionary<string, string> errorMessage = null;
            var result = DataService.RemoveCvrFile(m => { errorMessage = m; }, cvrArray.ToList());
            e?.Items?.Refresh();

            if (result)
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
            var title = DataService.MessageResourceDictionary["UDRUiM0001"].ToString();
            DialogService.ShowMessageBox(this, message, title, MessageBoxButton.OK, MessageBoxImage.Hand);
        }
        #endregion

        #region [UpCvrProject Function]
        /// <summary>
        /// Disabled when any selected row is at index 0, since that row cannot move further up.
        /// Rows 0 and 2 selected gives false; rows 1 and 2 gives true.
        /// </summary>
        private bool CanUp(DataGrid e)
        {
            var selectedItems = e?.SelectedItems;
            if (selectedItems == null)
            {
                return false;
            }

            if (selectedItems.Count == 0)
            {
                return false;
            }

            var collection = CvrCollection;
            var indexList = selectedItems
                .Cast<object>()
                .Select(item => item as CvrModel)
                .Select(file => collection.IndexOf(file))
                .ToList();

            return indexList.All(value => value != 0);
        }

        private void UpFunction(DataGrid e)
        {
            if (e == null)
            {
                return;
            }

            var fileCollection = CvrCollection;
            var indexList = e.SelectedItems
                .Cast<object>()
                .Select(file => file as CvrModel)
                .Select(file => fileCollection.IndexOf(file))
                .ToList();

            // Sorted ascending so the service gets indexes from top to bottom whatever order the
            // rows were selected in. A selection order of 3 then 1 becomes [1, 3].
            indexList.Sort();

            DataService.MoveSectionFile(SectionType.Cvr, indexList, true);
            // The notification makes bindings re-read the moved collection, and Focus gives
            // keyboard focus back to the grid after the button click.
            RaisePropertyChanged("CvrCollection");
            e.Focus();
        }
        #endregion

        #region [DownCvrProject Function]
        private bool CanDownAudio(DataGrid e)
        {
            var selectedItems = e?.SelectedItems;
            if (selectedItems == null)
            {
                return false;
            }

            if (selectedItems.Count == 0)
            {
                return false;
            }

            var collection = CvrCollection;
            var indexList = selectedItems
                .Cast<object>()
                .Select(item => item as CvrModel)
                .Select(file => collection.IndexOf(file))
                .ToList();

            // The last index is Count - 1, so with five rows, selecting the row at index 4
            // disables moving down.
            return indexList.All(value => value != collection.Count - 1);
        }

        private void DownAudioFunction(DataGrid e)
        {
            if (e == null)
            {
                return;
            }

            var selectedItems = e.SelectedItems;
            var fileCollection = CvrCollection;

            var indexList
                = selectedItems.Cast<object>()
                    .Select(file => file as CvrModel)
                    .Select(file => fileCollection.IndexOf(file))
                    .ToList();

            // Sorted and then reversed to give descending order, so [1, 3] is passed as [3, 1],
            // from bottom to top, to the downward move.
            indexList.Sort();
            indexList.Reverse();

            DataService.MoveSectionFile(SectionType.Cvr, indexList, false);
            // The same notification and refocus as the upward move, so the grid shows the new
            // order and keeps keyboard focus.
            RaisePropertyChanged("CvrCollection");
            e.Focus();
        }
        #endregion
    }
}
