/*
 * Backs a grid of StepModel rows, called sentences here, that it shares with ProjectDataService
 * through SentenceCollection. The grid's edit, selection and text-input events arrive as
 * RelayCommands, and the add, insert and remove handlers change the shared collection, refresh its
 * default view and mark the project dirty. Editing the section cell is split in two: beginning the
 * edit builds SectionDictionary, which maps section numbers to models from the service's six
 * section lists, and committing the edit looks the chosen key up in it. Events from the service do
 * the reverse: when a section list changes, the labels and times of the steps that point into it
 * are updated, and when a sentence change arrives, new steps are appended or inserted for the
 * given section items. SelectedItems is taken from the grid when its selection changes and is
 * later used to position inserts and to select new rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Quaneno.Bin.UpdateableResource.Enum;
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
    /// <summary>
    /// View model for the sentence grid. It edits the step list the service owns and reacts to
    /// changes the service reports in the section lists.
    /// </summary>
    public class SentenceControlViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts empty, but the constructor replaces it with the service's collection, so this
        /// initial instance is never used.
        /// </summary>
        private ObservableCollection<StepModel> _sentenceCollection = new ObservableCollection<StepModel>();
        public SentenceControlViewModel(ProjectDataService dataService, DialogService dialogService)
        {
            DataService = dataService;
            DialogService = dialogService;
            // Shares the service's collection instance instead of copying it, so every add, insert
            // and remove below is visible to the service.
            SentenceCollection = dataService.SentenceCollection;
            // Subscribes to the two service events handled at the end of the class. They push
            // section and sentence changes into the rows.
            DataService.NotifyChangeSentence += DataService_NotifyChangeSentence;
            DataService.ChangedSectionSource += DataService_ChangedSectionSource;
        }

        private ProjectDataService DataService { get; set; }
        private DialogService DialogService { get; set; }

        public ObservableCollection<StepModel> SentenceCollection
        {
            get => _sentenceCollection;
            set
            {
                _sentenceCollection = value;
                // Notifies bindings so the grid rebinds when a different collection instance is
                // assigned.
                RaisePropertyChanged("SentenceCollection");
            }
        }
        /// <summary>
        /// Replaced with a new key list each time a section cell starts editing. The keys are in
        /// the order GetSectionDictionary adds the lists.
        /// </summary>
        public List<string> SectionComboBoxList { get; set; }
        /// <summary>
        /// Null until the first section cell starts editing. The commit handler reads it, so a
        /// section commit depends on a begin-edit having run first.
        /// </summary>
        private Dictionary<string, ISectionModel> SectionDictionary { get; set; }
        /// <summary>
        /// Holds the grid's own SelectedItems list, set by the selection handler. The Clear and Add
        /// calls in the add and insert handlers therefore work on that same list.
        /// </summary>
        public System.Collections.IList SelectedItems { get; set; }

        #region DataGrid RelayCommand & ICommand
        /// <summary>
        /// Each command below is created on first access and cached in its field, so bindings
        /// always get the same instance.
        /// </summary>
        private RelayCommand<DataGridCellEditEndingEventArgs> _dataGridCellEditingCommand;
        public ICommand DataGridCellEditingCommand =>
            _dataGridCellEditingCommand ?? (_dataGridCellEditingCommand = new RelayCommand<DataGridCellEditEndingEventArgs>(DataGridCellEditing));

        private RelayCommand<DataGridBeginningEditEventArgs> _dataGridBeginningEditCommand;
        public ICommand DataGridBeginningEditCommand =>
            _dataGridBeginningEditCommand ?? (_dataGridBeginningEditCommand = new RelayCommand<DataGridBeginningEditEventArgs>(DataGridBeginningEditEvent));


        private RelayCommand<DataGrid> _addSentenceCommand;
        public ICommand AddSentenceCommand =>
            _addSentenceCommand ?? (_addSentenceCommand = new RelayCommand<DataGrid>(AddSentenceEvent));

        private RelayCommand<DataGrid> _insertSentenceCommand;
        /// <summary>
        /// Enabled only while the grid passed as the parameter has at least one selected item.
        /// </summary>
        public ICommand InsertSentenceCommand =>
            _insertSentenceCommand ?? (_insertSentenceCommand = new RelayCommand<DataGrid>(InsertSentenceEvent, CanInsertSentence));

        private RelayCommand<DataGrid> _removeSentenceCommand;
        /// <summary>
        /// Reuses the insert guard, so removing also requires a selection.
        /// </summary>
        public ICommand RemoveSentenceCommand =>
            _removeSentenceCommand ?? (_removeSentenceCommand = new RelayCommand<DataGrid>(RemoveSentenceEvent, CanInsertSentence));

        private RelayCommand<DataGrid> _removeAllStepCommand;
        /// <summary>
        /// Enabled only while the collection has at least one row, whether or not anything is
        /// selected.
        /// </summary>
        public ICommand RemoveAllStepCommand =>
            _removeAllStepCommand ?? (_removeAllStepCommand = new RelayCommand<DataGrid>(RemoveAllStepEvent, CanRemoveAllStep));


        private RelayCommand<SelectionChangedEventArgs> _selectionChangeCommand;
        public ICommand SelectionChangedCommand =>
            _selectionChangeCommand ?? (_selectionChangeCommand = new RelayCommand<SelectionChangedEventArgs>(SelectionChangedEvent));

        private RelayCommand<TextCompositionEventArgs> _timePreviewTextInput;
        public ICommand TimePreviewTextInput =>
            _timePreviewTextInput ?? (_timePreviewTextInput = new RelayCommand<TextCompositionEventArgs>(TimePreviewInputEvent));

        private RelayCommand<KeyboardFocusChangedEventArgs> _timeTextBoxLostKeyboardFocus;
        public ICommand TimeTextBoxLostKeyboardFocus =>
            _timeTextBoxLostKeyboardFocus ?? (_timeTextBoxLostKeyboardFocus = new RelayCommand<KeyboardFocusChangedEventArgs>(TimeTextBoxLostKeyboardFocusEvent));
        #endregion

        #region Events

        /// <summary>
        /// When a time text box loses focus to another element, cancels the current edit of the
        /// DataGrid that contains it. When focus goes nowhere (NewFocus is null), the edit is left
        /// open.
        /// </summary>
        private void TimeTextBoxLostKeyboardFocusEvent(KeyboardFocusChangedEventArgs e)
        {
            if (e.NewFocus == null) return;

            // The parent search starts from the event source, so the event has to come from a
            // TextBox inside a DataGrid for the cancel to happen.
            var control = e.Source as TextBox;
            var dataGrid = UiHelpers.TryFindParent<DataGrid>(control);
            dataGrid?.CancelEdit();
        }

        /// <summary>Allow only digits in the time input</summary>
        /// <param name="e"></param>
        private void TimePreviewInputEvent(TextCompositionEventArgs e)
        {
            // Matches any run of non-digit characters. Typing "7" does not match and passes
            // through, while "a" or "-" matches and sets Handled, which blocks the input.
            var regex = new Regex("[^0-9]+");
            {
                string text = e.Text;

                // True when the typed text contains a non-digit, which is the case that gets
                // blocked.
                bool textIsValid = regex.IsMatch(text);
                e.Handled = textIsValid;
            }
        }

        /// <summary> DataGrid SelectionChanged Event </summary>
        private void SelectionChangedEvent(SelectionChangedEventArgs e)
        {
            // Ignores selection events that did not come from a DataGrid, such as those bubbling
            // up from a combo box in a cell.
            if (!(e.Source is DataGrid dataGrid)) return;

            SelectedItems = dataGrid.SelectedItems;
            // Passes the same selection on to the service, so other views can follow the selection
            // in this grid.
            DataService.SentenceSelectedItemsChanged(this, dataGrid.SelectedItems);
        }

        /// <summary>Add new StepModel</summary>
        /// <param name="e"></param>
        private void AddSentenceEvent(DataGrid e)
        {
            // Commits any open cell edit first, so a half-edited value is saved before the row set
            // changes.
            e.CommitEdit();

            var stepModel = new StepModel();
            SentenceCollection.Add(stepModel);
            // The new row is selected, the view is refreshed, and the row is scrolled into view
            // before focus moves to its section cell.
            e.SelectedItem = stepModel;
            RefreshViewSource(e.ItemsSource);
            e.ScrollIntoView(stepModel);
            // Finds the column whose attached control name is "section", compared
            // case-insensitively through ToLower. If no column has that name, the current cell is
            // left as it is.
            var firstOrDefault = e.Columns.FirstOrDefault(c => ControlNameDependency.GetControlName(c)?.ToLower() == "section");
            if (firstOrDefault != null) e.CurrentCell = new DataGridCellInfo(stepModel, firstOrDefault);
            DataService.ProjectIsDirty(this);
        }

        /// <summary>Whether a StepModel is selected</summary>
        /// <param name="e"></param>
        private bool CanInsertSentence(DataGrid e)
        {
            // Rejects a missing grid, a null selection list and an empty selection, in that order.
            if (e == null) return false;
            if (e.SelectedItems == null) return false;
            if (e.SelectedItems.Count <= 0) return false;
            return true;
        }

        /// <summary>Insert new StepModel</summary>
        /// <param name="e"></param>
        private void InsertSentenceEvent(DataGrid e)
        {
            e.CommitEdit();

            // Uses the row of the first selected cell as the anchor. When no cell is selected,
            // nothing is inserted.
            var dataGridCellInfoCollection = e.SelectedCells;
            if (dataGridCellInfoCollection.Count == 0) return;

            var dataGridCellInfo = dataGridCellInfoCollection[0];
            if (!(dataGridCellInfo.Item is StepModel stepModel)) return;
            // Inserting at the anchor's index pushes the anchor down. With the anchor at index 3,
            // the new row takes index 3 and the anchor moves to 4.
            int selectedIndex = SentenceCollection.IndexOf(stepModel);

            var insertItem = new StepModel();
            SentenceCollection.Insert(selectedIndex, insertItem);
            e.SelectedItem = insertItem;
            RefreshViewSource(e.ItemsSource);
            var firstOrDefault = e.Columns.FirstOrDefault(c => ControlNameDependency.GetControlName(c)?.ToLower() == "section");
            if (firstOrDefault != null) e.CurrentCell = new DataGridCellInfo(insertItem, firstOrDefault);
            DataService.ProjectIsDirty(this);
        }

        private bool CanRemoveAllStep(DataGrid arg)
        {
            // A null collection counts the same as an empty one and disables the command.
            if (SentenceCollection == null) return false;
            return SentenceCollection.Count > 0;
        }


        private void RemoveAllStepEvent(DataGrid e)
        {
            e.CommitEdit();


            // Works on a snapshot, because removing from the ObservableCollection while
            // enumerating it would throw. Each Remove raises its own change notification.
            var removeList = SentenceCollection.ToList();

            bool isRemove = false;
            foreach (var stepModel in removeList)
            {
                SentenceCollection.Remove(stepModel);
                isRemove = true;
            }

            // The project is marked dirty only when at least one row was removed.
            if (isRemove) DataService.ProjectIsDirty(this);
        }

        /// <summary>Remove selected StepModels</summary>
        /// <param name="e"></param>
        private void RemoveSentenceEvent(DataGrid e)
        {
            e.CommitEdit();

            // Copies the selection before removing anything, because each removal changes the
            // grid's SelectedItems while it is being walked.
            var removeList = e.SelectedItems?.Cast<StepModel>().ToList();
            if (removeList == null) return;
            if (removeList.Count == 0) return;

            foreach (var stepModel in removeList)
            {
                // Null entries are skipped. The others are removed from the shared collection, and
                // removing a step that is not in it has no effect.
                if (stepModel == null) continue;
                SentenceCollection.Remove(stepModel);
            }

            RefreshViewSource(e.ItemsSource);
            DataService.ProjectIsDirty(this);
        }

        /// <summary>
        /// Refreshing the default view applies any sort or filter again after the underlying
        /// collection changes.
        /// </summary>
        private void RefreshViewSource(System.Collections.IEnumerable itemsSource)
        {
            GetCollectionViewSource(itemsSource)?.Refresh();
        }

        private ICollectionView GetCollectionViewSource(System.Collections.IEnumerable itemsSource)
        {
            if (itemsSource == null) return null;
            // Returns the default view WPF keeps for the collection, which is the one the grid
            // shows when it binds to the collection directly.
            return CollectionViewSource.GetDefaultView(itemsSource);
        }


        /// <summary>
        /// Sends begin-edit to a handler chosen by the column's attached control name. Other
        /// columns go through with no extra handling.
        /// </summary>
        private void DataGridBeginningEditEvent(DataGridBeginningEditEventArgs e)
        {
            switch (ControlNameDependency.GetControlName(e.Column)?.ToLower())
            {
                case "section":
                    SectionBeginningEdit(e);
                    break;
                case "playtime":
                    PlayTimeBeginningEdit(e);
                    break;
            }
        }

        /// <summary> SelectionChanged에서 SectionCombobox의 ItemSource를 변경 시킴 </summary>
        /// <param name="e"></param>
        private void SectionBeginningEdit(DataGridBeginningEditEventArgs e)
        {
            var editTarget = e.Row.Item as StepModel;
            if (editTarget == null) return;
            // BeginEdit is called only when the step already has a Backup object.
            if (editTarget.Backup != null) editTarget.BeginEdit();

            // 리스트 초기화
            SectionComboBoxList?.Clear();
            var currentModel = editTarget.SectionModel;

            // 세션번호 딕셔너리 가져옴
            SectionDictionary = GetSectionDictionary(DataService);
            SectionComboBoxList = SectionDictionary.Keys.ToList();
        }

        /// <summary> 프로젝트의 각 섹션 리스트에서 섹션 딕셔너리 가져오기 </summary>
        /// <param name="dataService"></param>
        /// <returns></returns>
        private Dictionary<string, ISectionModel> GetSectionDictionary(ProjectDataService dataService)
        {
            // The lists are added in the order audio, action, MIDI, CVR, user-defined, LED strip,
            // and this order also sets the order of SectionComboBoxList.
            var sectionDictionary = new Dictionary<string, ISectionModel>();

            SetSectionDictionary(dataService.AudioCollection, ref sectionDictionary);
            SetSectionDictionary(dataService.ActionCollection, ref sectionDictionary);
            SetSectionDictionary(dataService.MidiCollection, ref sectionDictionary);
            SetSectionDictionary(dataService.CvrCollection, ref sectionDictionary);
            SetSectionDictionary(dataService.UserDefindCollection, ref sectionDictionary);
            SetSectionDictionary(dataService.LedStripCollection, ref sectionDictionary);

            return sectionDictionary;
        }

        /// <summary>
        /// Maps each model's section number, derived from its position in its own list, to the
        /// model. Dictionary.Add throws ArgumentException if two models produce the same number,
        /// and that exception leaves the begin-edit handler.
        /// </summary>
        private void SetSectionDictionary<T>(ObservableCollection<T> sectionModels,
            ref Dictionary<string, ISectionModel> sectionDictionary)
        {
            if (sectionModels == null) return;
            if (sectionDictionary == null) return;

            foreach (var tModel in sectionModels)
            {
                // IndexOf returns the position of the first equal item, so the number depends on
                // where the model sits in its list.
                var index = sectionModels.IndexOf(tModel);
                var sectionModel = tModel as ISectionModel;
                var sectionNumber = SectionUtility.SectionNumber(index, sectionModel);

                sectionDictionary.Add(sectionNumber, sectionModel);
            }
        }

        /// <summary>
        /// The play-time cell can be edited only on a step whose section is a MuteModel or
        /// MarkModel. Any other row, including one with no section, has the edit cancelled.
        /// </summary>
        private void PlayTimeBeginningEdit(DataGridBeginningEditEventArgs e)
        {
            if (!(e.Row.Item is StepModel editTarget))
            {
                e.Cancel = true;
                return;
            }

            var sectionModel = editTarget.SectionModel;
            if (!(sectionModel is MuteModel) && !(sectionModel is MarkModel))
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>Section, PlayTime 컬럼 편집 완료시</summary>
        /// <param name="e"></param>
        private void DataGridCellEditing(DataGridCellEditEndingEventArgs e)
        {
            // Runs only on Commit, so a cancelled edit neither marks the project dirty nor changes
            // the step. A commit marks the project dirty even when the value is unchanged.
            if (e.EditAction == DataGridEditAction.Commit)
            {
                DataService.ProjectIsDirty(this);
                switch (ControlNameDependency.GetControlName(e.Column)?.ToLower())
                {
                    case "section":
                        SectionCellEditingCommit(e);
                        break;
                    case "playtime":
                        PlayTimeCellEditingCommit(e);
                        break;
                }
            }
        }

        private void SectionCellEditingCommit(DataGridCellEditEndingEventArgs e)
        {
            // Any exception in the lookup or in the reflection below is caught, and the commit
            // ends with no further change.
            try
            {
                // Reads stepModel.Section as the key the user chose. A null Section makes
                // ContainsKey throw, and the catch absorbs it.
                if (!(e.Row.Item is StepModel stepModel)) return;

                // 콤보박스에서 리스트에 없는 값 출력시 기본값으로 초기화 
                if (!SectionDictionary.ContainsKey(stepModel.Section))
                {
                    stepModel.Section = string.Empty;
                    // An unknown key clears both the label and the time, so the row does not keep
                    // a time from a section it no longer has.
                    stepModel.TimeOrNumber = null;
                    return;
                }

                // The dictionary lookup is safe here, because the key was just found.
                var sectionModel = SectionDictionary[stepModel.Section];
                if (stepModel.SectionModel != null)
                {
                    // 이전 값과 현재값이 Mute인 경우(Mute는 하나만 있을 수 잇음) 또는 이전 값과 현재값이 Mark인 경우(Mark는 하나만 있을 수 잇음) 리턴
                    if (stepModel.SectionModel is MuteModel && sectionModel is MuteModel ||
                        stepModel.SectionModel is MarkModel && sectionModel is MarkModel) return;
                }

                // 이전 값과 현재 값이 같은 경우 리턴
                if (stepModel.SectionModel == sectionModel) return;


                // Only the model reference is set here. The Section text already holds the chosen
                // key.
                stepModel.SectionModel = sectionModel;

                // If the edited step is the last row, a blank row is appended so the grid always
                // ends in an empty row. With three rows, editing index 2 gives 2+1 == 3 and adds a
                // fourth.
                var currentIndex = SentenceCollection.IndexOf(stepModel);

                // 섹션에 수정한 스텝이 마지막 스텝인 경우 스텝 모델을 추가해줌
                if (currentIndex + 1 == SentenceCollection.Count)
                {
                    var addModel = new StepModel();
                    SentenceCollection.Add(addModel);
                    // Gets the owning grid through the non-public DataGridOwner property by
                    // reflection. If that fails, the blank row stays but is not selected or
                    // scrolled to.
                    var dataGrid = e.Column.GetType()
                        .GetProperty("DataGridOwner", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.GetValue(e.Column, null) as DataGrid;
                    if (dataGrid == null) return;
                    dataGrid.SelectedItem = addModel;
                    dataGrid.ScrollIntoView(addModel);
                    dataGrid.CurrentCell = new DataGridCellInfo(addModel, e.Column);
                    DataService.ProjectIsDirty(this);
                }
            }
            catch (Exception exception)
            {
                var message = exception.Message;
            }
        }

        private void PlayTimeCellEditingCommit(DataGridCellEditEndingEventArgs e)
        {
        }


        #endregion


        /// <summary>UpdateWindowVm이나 AudioWindowVm같은 각종 Section배열이 Add, Remove, 위치변경, Clear 됐을때의 이벤트</summary>
        /// <param name="sender">클래스 타입: AudioSectionSettingsService, ActionSectionSettingsService, MidiSectionSettingsService, CvrSectionSettingsService，UserDefinedSectionSettingsService，LedSectionSettingsService</param>
        /// <param name="section">수정한 섹션의 타입(Audio, Action, MIDI 등)</param>
        /// <param name="changedAction">섹션에 수행한 명령(Add, Remove, Move, Clear 등)</param>
        /// <param name="fileList">수정한 섹션의 List</param>
        private void DataService_ChangedSectionSource(object sender, SectionType section, System.Collections.Specialized.NotifyCollectionChangedAction changedAction, System.Collections.IList fileList)
        {
            //ProjectDataModel의 isProjectDirty가 true가 아니면 설정
            if (!DataService.IsProjectDirty) DataService.ProjectIsDirty(this);

            // SentenceControl에 등록된 StepModel 리스트 가져옴
            var sentenceList = SentenceCollection.ToList();


            // 섹션 타입 -1(섹션 초기화시)에는 동작 안함
            if (section == SectionType.UnKnow)
                return;

            // StepModel 리스트에서 SectionModel이 group과 같은 stepModel리스트를 반환
            var stepListFilteringGroup = sentenceList.Where(i =>
                SectionUtility.GetSectionType(i.SectionModel) == section
            ).ToList();

            // The list passed on holds only the steps whose section has the changed type. Replace
            // and any other action match no case and only leave the dirty flag set.
            switch (changedAction)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    RemoveSection(stepListFilteringGroup, section, fileList);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    MoveSection(stepListFilteringGroup, section, fileList);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    ResetSection(stepListFilteringGroup, section, fileList);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    AddSection();
                    break;
            }
        }

        /// <summary>
        /// Adds one blank row after a section is added, but only when the grid is empty.
        /// </summary>
        private void AddSection()
        {
            if (SentenceCollection.Count == 0)
                SentenceCollection.Add(new StepModel());
        }

        /// <summary>
        /// For audio, MIDI and action models in the list, copies each model's Time into
        /// TimeOrNumber on every step that points to that same model object. Other section types
        /// match no case and are ignored.
        /// </summary>
        private void ResetSection(List<StepModel> steps, SectionType sectionType, System.Collections.IList modelList)
        {
            switch (sectionType)
            {
                case SectionType.Audio:
                    {
                        foreach (var model in modelList)
                        {
                            var sectionModel = model as AudioModel;
                            if (sectionModel == null)
                                continue;

                            var stepList = steps.Where(i => i.SectionModel == sectionModel).ToList();

                            if (stepList == null || stepList.Count <= 0)
                                continue;

                            var time = sectionModel.Time;

                            foreach (var stepModel in stepList)
                            {
                                stepModel.TimeOrNumber = time;
                            }
                        }
                        break;
                    }
                case SectionType.Midi:
                    {
                        foreach (var model in modelList)
                        {
                            var sectionModel = model as MidiModel;
                            if (sectionModel == null)
                                continue;

                            var stepList = steps.Where(i => i.SectionModel == sectionModel).ToList();

                            if (stepList == null || stepList.Count <= 0)
                                continue;

                            var time = sectionModel.Time;

                            foreach (var stepModel in stepList)
                            {
                                stepModel.TimeOrNumber = time;
                            }
                        }
                        break;
                    }
                case SectionType.Action:
                    {
                        foreach (var model in modelList)
                        {
                            var sectionModel = model as ActionModel;
                            if (sectionModel == null)
                                continue;

                            var stepList = steps.Where(i => i.SectionModel == sectionModel).ToList();

                            if (stepList == null || stepList.Count <= 0)
                                continue;

                            var time = sectionModel.Time;
                            foreach (var stepModel in stepList)
                            {
                                stepModel.TimeOrNumber = time;
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// A move changes list positions, so only the numbered labels need to be recomputed.
        /// </summary>
        private void MoveSection(List<StepModel> steps, SectionType sectionType, System.Collections.IList modelList)
        {
            UpdateSectionNumber(steps, sectionType);
        }

        /// <summary>
        /// Steps that point to a removed model keep their row but lose their label and model. The
        /// remaining steps are then renumbered, because the removal shifts positions. Removing the
        /// model at index 1 of three moves the former index 2 model to index 1, and its steps get
        /// the new number.
        /// </summary>
        private void RemoveSection(List<StepModel> steps, SectionType sectionType, System.Collections.IList modelList)
        {
            foreach (var model in modelList)
            {
                var sectionModel = model as ISectionModel;
                if (sectionModel == null)
                    continue;

                var stepList = steps.Where(i => i.SectionModel == sectionModel).ToList();

                if (stepList == null || stepList.Count <= 0)
                    continue;

                foreach (var stepModel in stepList)
                {
                    stepModel.Section = string.Empty;
                    stepModel.SectionModel = null;
                }
            }
            UpdateSectionNumber(steps, sectionType);
        }

        /// <summary>
        /// Recomputes each step's label from the current position of its model in the list for that
        /// type. Steps with no model are left untouched.
        /// </summary>
        private void UpdateSectionNumber(List<StepModel> steps, SectionType sectionType)
        {
            var sectionCollection = GetSectionCollection(sectionType);

            foreach (var step in steps)
            {
                var sectionModel = step.SectionModel;

                if (sectionModel != null)
                {
                    var sectionNumber = SectionUtility.SectionNumber(sectionCollection.IndexOf(sectionModel), sectionModel);
                    step.Section = sectionNumber;
                }
            }
        }

        /// <summary>
        /// Marks the project dirty first, then handles add and insert. Any other change type only
        /// marks the project dirty.
        /// </summary>
        private void DataService_NotifyChangeSentence(object sender, SentenceChangeType changeAction, SectionType sectionType, System.Collections.IList list)
        {
            DataService.ProjectIsDirty(this);
            switch (changeAction)
            {
                case SentenceChangeType.AddSentence:
                    AddSentenceChangeEvent(sectionType, list);
                    break;
                case SentenceChangeType.InsertSentence:
                    InsertSentenceChangeEvent(sectionType, list);
                    break;
            }
        }

        /// <summary>
        /// Appends one step for each section item and selects the new steps. With rows [A, blank]
        /// and items X and Y, the result is [A, X, Y, blank].
        /// </summary>
        private void AddSentenceChangeEvent(SectionType sectionType, System.Collections.IList sectionList)
        {
            if (SentenceCollection == null) return;
            var list = SentenceCollection;
            var selectCollection = GetSectionCollection(sectionType);
            if (selectCollection == null) return;

            // The trailing blank row is removed first and added again at the end, so new steps go
            // before it and not after it.
            if (list.Count > 0 && list[list.Count - 1].SectionModel == null)
                list.Remove(list[list.Count - 1]);
            List<StepModel> stepModels = new List<StepModel>();
            foreach (var item in sectionList)
            {
                // The label comes from the item's position in the full section list, not from its
                // position in sectionList.
                int index = selectCollection.IndexOf(item);
                var sectionModel = item as ISectionModel;
                var sectionNumber = SectionUtility.SectionNumber(index, sectionModel);
                var stepModel = new StepModel()
                {
                    Section = sectionNumber,
                    SectionModel = sectionModel
                };
                stepModels.Add(stepModel);
                list.Add(stepModel);
            }

            list.Add(new StepModel());

            // Without a captured grid selection the steps are still added, but nothing gets
            // selected.
            if (SelectedItems == null) return;
            SelectedItems.Clear();
            foreach (var stepModel in stepModels)
            {
                SelectedItems.Add(stepModel);
            }
        }

        /// <summary>
        /// Inserts steps for the given section items in front of the first entry of the captured
        /// selection, then selects them. It does nothing when the grid is empty, nothing is
        /// selected or the type has no list.
        /// </summary>
        private void InsertSentenceChangeEvent(SectionType sectionType, System.Collections.IList sectionList)
        {
            var list = SentenceCollection;
            if (list.Count <= 0) return;
            if (SelectedItems == null || SelectedItems.Count <= 0) return;
            var selectCollection = GetSectionCollection(sectionType);
            if (selectCollection == null) return;

            var stepModel = SelectedItems[0] as StepModel;
            if (stepModel == null) return;
            // The anchor's index is taken once and then advanced after each insert, so the whole
            // block lands in front of the anchor.
            var selectedIndex = list.IndexOf(stepModel);

            List<StepModel> insertStepModels = new List<StepModel>();
            foreach (var item in sectionList)
            {
                int index = selectCollection.IndexOf(item);
                var sectionModel = item as ISectionModel;
                var sectionNumber = SectionUtility.SectionNumber(index, sectionModel);
                var insertStepModel = new StepModel()
                {
                    Section = sectionNumber, SectionModel = sectionModel

                };
                insertStepModels.Add(insertStepModel);
                // Each item goes in just after the one added before it, so the requested order is
                // kept. Inserting [A, B] at index 2 yields A at 2 and B at 3.
                list.Insert(selectedIndex++, insertStepModel);
            }

            // Raises a change notification for SentenceCollection even though the instance is the
            // same. Bindings to the property itself are notified as well as the collection's own
            // change events.
            RaisePropertyChanged("SentenceCollection");

            if (SelectedItems == null) return;
            SelectedItems.Clear();
            foreach (var stepModel1 in insertStepModels)
            {
                SelectedItems.Add(stepModel1);
            }

        }

        /// <summary>
        /// Maps a section type to its list in the service. Cvr uses CvrCollection, and any
        /// other type returns null, which callers treat as "nothing to do".
        /// </summary>
        private System.Collections.IList GetSectionCollection(SectionType sectionType)
        {
            switch (sectionType)
            {
                case SectionType.Audio:
                    return DataService.AudioCollection;
                case SectionType.Midi:
                    return DataService.MidiCollection;
                case SectionType.Action:
                    return DataService.ActionCollection;
                case SectionType.Cvr:
                    return DataService.CvrCollection;
                case SectionType.UserDefined:
                    return DataService.UserDefindCollection;
                case SectionType.LedStrip:
                    return DataService.LedStripCollection;
                default:
                    return null;
            }
        }
    }
}
