/*
 * Presents LED sentences as one flat, editable list of step rows for a WPF view, then rebuilds the
 * sentence collection from that list. SentenceViewModel loads the model by flattening every
 * sentence into Steps, tagging each row with its overall position, its sentence number and its
 * position inside that sentence; ExportSentences later regroups rows by consecutive sentence
 * numbers. The Steps change handler gives each added row a Container back-reference, and a row's
 * SentenceIndex setter calls back into the container, which adjusts neighbouring rows and
 * renumbers. LedIndex holds these zero-based numbers and displays them one-based.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Core;
using Quaneno.QCode.Explorer.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.LedSentence
{
    [System.Diagnostics.DebuggerDisplay("Index:{_value}")]
    public class LedIndex : AbstractIntClass
    {
        private LedIndex(int value) : base(value) { }
        /// <summary>
        /// The two implicit conversions let LedIndex mix freely with int in comparisons and
        /// arithmetic, as the view models below do.
        /// </summary>
        public static implicit operator LedIndex(int value) => new LedIndex(value);

        public static implicit operator int(LedIndex obj) => obj._value;

        /// <summary>
        /// Shown one-based: 0 prints "1" and 2 prints "3", while any negative value prints an empty
        /// string.
        /// </summary>
        public override string ToString() => _value < 0 ? string.Empty : (_value + 1).ToString();
    }

    /// <summary>
    /// Owns the flat step list and the commands that add, insert and delete steps or whole
    /// sentences; after each edit it renumbers so sentence numbers run in groups from 0, rising by
    /// at most one between neighbouring rows.
    /// </summary>
    class SentenceViewModel : ViewModelBase
    {
        public SentenceViewModel(VioModelCollection vios, IoPin[] actPins, IoPin[] pwmPins, LedSentenceCollection sentences)
        {
            // Null pin arrays become empty, so the Any and Count calls below never see null and a
            // group with no pins simply hides its columns.
            ActPins = actPins ?? new IoPin[0];
            PwmPins = pwmPins ?? new IoPin[0];
            _vios = vios;
            // Puts the Unset entry at position 0 of the passed-in collection itself; CreateNewStep
            // therefore takes position 1 as the first real choice.
            _vios.Insert(0, VioModel.Unset);
            {  
                _model = sentences;
                Steps = new ObservableCollection<PlayStepViewModel>();
                // Keeps each row's Container in step with membership: rows leaving through Remove
                // or Replace are detached and rows arriving through Add or Replace are attached. A
                // Reset from Clear carries no items and is not handled here.
                Steps.CollectionChanged += (sender, args) =>
                {
                    if ((args.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
                     || (args.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace))
                    {
                        for (var i = 0; i < args.OldItems.Count; i++)
                        {
                            (args.OldItems[i] as StepViewModel).Container = null;
                        }
                    }
                    if ((args.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
                     || (args.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace))
                    {
                        for (var i = 0; i < args.NewItems.Count; i++)
                        {
                            (args.NewItems[i] as StepViewModel).Container = this;
                        }
                    }
                };
                // Runs after the handler is wired so loaded rows get their Container; their
                // SentenceIndex is set in an initializer before Add, so loading triggers no
                // neighbour adjustment.
                RefreshSteps();
            };
            _addStep = new RelayCommand(OnAddStep);
            _insertStep = new RelayCommand(OnInsertStep, CanInsertStep);
            // _deleteStep, _deleteSentence and _deleteAll are static fields, so each new
            // SentenceViewModel replaces the shared commands with ones bound to itself.
            _deleteStep = new RelayCommand(OnDeleteStep, CanDeleteStep);
            _deleteSentence = new RelayCommand(OnDeleteSentence, CanDeleteSentence);
            _deleteAll = new RelayCommand(OnDeleteAll, CanDeleteAll);
        }

        public IoPin[] ActPins { get; private set; }

        public IoPin[] PwmPins { get; private set; }

        /// <summary>
        /// A pin group with no pins collapses its columns.
        /// </summary>
        public Visibility ActVisibility => BooleanToVisibility(ActPins.Any());
        public Visibility PwmVisibility => BooleanToVisibility(PwmPins.Any());

        private Visibility BooleanToVisibility(bool predict)
        {
            if (predict) { return Visibility.Visible; }
            return Visibility.Collapsed;
        }

        /// <summary>
        /// Called from a row's SentenceIndex setter. Clamps the neighbours so the previous row is
        /// not above the new number and the next row lies between the new number and one more.
        /// Example: numbers [0,1,2] with row 1 set to 0 give [0,0,2]; the next row exceeds 0+1 and
        /// becomes 1, giving [0,0,1]. Each neighbour change goes through its own setter and calls
        /// this method again for that row, rippling outward until no row changes.
        /// </summary>
        public void OnSetSentenceIndex(StepViewModel item)
        {
            var index = Steps.IndexOf(item as PlayStepViewModel);
            var newIndex = Steps[index].SentenceIndex;
            if (index - 1 >= 0)
            {
                if (Steps[index - 1].SentenceIndex > newIndex)
                { Steps[index - 1].SentenceIndex = newIndex; }
            }

            if (index + 1 < Steps.Count)
            {
                if (Steps[index + 1].SentenceIndex < newIndex)
                { Steps[index + 1].SentenceIndex = newIndex; }
                else if (Steps[index + 1].SentenceIndex > (int)newIndex + 1)
                { Steps[index + 1].SentenceIndex = (int)newIndex + 1; }
            }
            NumberAllSteps();
        }

        /// <summary>
        /// Walks Steps in order, restarting StepIndex at 0 and flipping the background whenever the
        /// sentence number changes. Example: numbers [0,0,1] give step indexes [0,1,0] and
        /// backgrounds White, White, LightCyan; the first row always flips from the -1 start.
        /// </summary>
        private void NumberAllSteps()
        {
            bool oddBackground = false;
            var lastSentenceIndex = -1;
            int step = 0;
            for (var i = 0; i < Steps.Count; i++)
            {
                if (lastSentenceIndex != Steps[i].SentenceIndex)
                {
                    step = 0;
                    oddBackground = !oddBackground;
                }

                Steps[i].StepIndex = step;
                Steps[i].Background = oddBackground ? Brushes.White : Brushes.LightCyan;

                lastSentenceIndex = Steps[i].SentenceIndex;
                step++;
            }
        }

        /// <summary>
        /// TotalIndex is just the row's current position, refreshed after inserts and deletes.
        /// </summary>
        private void NumberTotalIndexes()
        {
            for (var i = 0; i < Steps.Count; i++)
            {
                Steps[i].TotalIndex = i;
            }
        }

        /// <summary>
        /// Clears Steps and rebuilds it from the model; a null model leaves it empty. totalIndex
        /// counts rows across all sentences, sentenceIndex counts sentences.
        /// </summary>
        private void RefreshSentencesViewModel(LedSentenceCollection sentences)
        {
            Steps.Clear();
            if (sentences is null) { return; }
            var totalIndex = 0;
            var sentenceIndex = 0;
            foreach (Quaneno.QCode.Explorer.Models.LedSentence sentence in sentences)
            {
                foreach (ILedStep step in sentence)
                {
                    if (step is LedStep)
                    {
                        var newStep = step as LedStep;
                        // Array.Resize replaces the model step's channel arrays with copies sized
                        // to the current pin counts, truncating extra entries or padding with
                        // default values.
                        System.Array.Resize(ref newStep.ActChannels   , ActPins.Count());
                        System.Array.Resize(ref newStep.PwmChannels   , PwmPins.Count());

                        // With no pins in a group, that group's light source is reset to Unset.
                        if (!ActPins.Any()) { newStep.ActVio = VioModel.Unset; }
                        if (!PwmPins.Any()) { newStep.PwmVio = VioModel.Unset; }

                        Steps.Add(new PlayStepViewModel(newStep)
                        {
                            TotalIndex    = totalIndex,
                            SentenceIndex = sentenceIndex
                        });
                    }
                    else
                    {
                        // Any step that is not a LedStep is treated as a MuteStep and built with
                        // the pin counts for its channel columns.
                        var muteStep = step as MuteStep;
                        Steps.Add(new PlayStepViewModel(muteStep, ActPins.Count(), PwmPins.Count())
                        {
                            TotalIndex    = totalIndex,
                            SentenceIndex = sentenceIndex
                        });
                    }
                    totalIndex++;
                }
                sentenceIndex++;
            }

            // Fills StepIndex and Background, which the loop above leaves unset.
            NumberAllSteps();
        }

        public void RefreshSteps()
        {
            RefreshSentencesViewModel(_model);
        }

        /// <summary>
        /// Regroups rows into sentences: a new sentence starts whenever a row's number differs from
        /// the previous row's. Example: numbers [0,0,1] produce two sentences holding two steps and
        /// one step. NotMute rows become LedStep with act channels and extensions converted to int;
        /// other rows become MuteStep with their mute length. An empty Steps yields an empty
        /// collection.
        /// </summary>
        public LedSentenceCollection ExportSentences()
        {
            var list = new LedSentenceCollection();
            if (Steps.Count == 0) { return list; }
            // Starts at 0 so a first row numbered 0 lands in the sentence created just below.
            int currentSentenceIndex = 0;

            var sentence = new Quaneno.QCode.Explorer.Models.LedSentence();
            list.Add(sentence);

            ILedStep step;
            foreach (var s in Steps)
            {
                if (s.SentenceIndex != currentSentenceIndex)
                {
                    sentence = new Quaneno.QCode.Explorer.Models.LedSentence();
                    list.Add(sentence);
                }

                if (s.NotMute)
                {
                    int[] actChannels = s.ActChannels.Select(c => (int)c).ToArray();
                    step = new LedStep(s.ActVio, (int)s.ActExtension, actChannels, s.PwmVio, (int)s.PwmExtension, s.PwmChannels.ToArray());
                }
                else { step = new MuteStep(s.MuteLength); }

                sentence.Add(step);
                currentSentenceIndex = s.SentenceIndex;
            }

            return list;
        }

        /// <summary>
        /// Includes the Unset entry inserted by the constructor.
        /// </summary>
        public IEnumerable<VioModel> Vios => _vios.Items;

        private readonly LedSentenceCollection _model;
        private readonly VioModelCollection _vios;

        #region AddSentence
        private ICommand _addStep;

        public ICommand AddStep => _addStep;

        /// <summary>
        /// Appends a row to the end of the last sentence, continuing its step count and background;
        /// with no rows it starts sentence 0, step 0 on White. Nothing is added when CreateNewStep
        /// returns null. The new row becomes the selection.
        /// </summary>
        private void OnAddStep()
        {
            int sentenceIndex = 0; int stepIndex = 0; Brush bg = Brushes.White;
            if (Steps.Count > 0)
            {
                var lastStep = Steps.Last();
                sentenceIndex = lastStep.SentenceIndex;
                stepIndex = lastStep.StepIndex + 1;
                bg = lastStep.Background;
            }
            var newStep = CreateNewStep();
            if (newStep is null) { return; }
            // The count before Add is the new row's position.
            newStep.TotalIndex = Steps.Count;
            newStep.SentenceIndex = sentenceIndex;
            newStep.StepIndex = stepIndex;
            newStep.Background = bg;
            Steps.Add(newStep);
            SelectedItem = newStep;
        }

        /// <summary>
        /// Builds a default row: both groups use the first entry after Unset, or Unset when the
        /// group has no pins, with extension 1, every act channel -1 and every PWM channel off.
        /// Returns null when Vios holds fewer than two entries.
        /// </summary>
        private PlayStepViewModel CreateNewStep()
        {
            if (Vios.Count() < 2) { return null; }
            var actVio = Vios.ElementAt(1);
            int[] actChannels = Enumerable.Repeat(-1, ActPins.Length).ToArray();

            bool[] pwmChannels = Enumerable.Repeat(false, PwmPins.Length).ToArray();
            var defaultActVio = ActPins.Any() ? actVio : VioModel.Unset;
            var defaultPwmVio = PwmPins.Any() ? actVio : VioModel.Unset;
            var playStep = new PlayStepViewModel(defaultActVio, 1, actChannels, defaultPwmVio, 1, pwmChannels);
            return playStep;
        }
        #endregion

        #region Insert step
        private ICommand _insertStep;

        private bool CanInsertStep() => SelectedItem != null;

        /// <summary>
        /// Inserts a default row at SelectedIndex in the selected row's sentence, so it lands just
        /// before that row when SelectedIndex is its position; total, step and background numbering
        /// are then rebuilt.
        /// </summary>
        private void OnInsertStep()
        {
            var item = SelectedItem as PlayStepViewModel;
            var newStep = CreateNewStep();
            if (newStep is null) { return; }
            newStep.SentenceIndex = item.SentenceIndex;
            Steps.Insert(SelectedIndex, newStep);
            NumberTotalIndexes();
            NumberAllSteps();
            SelectedItem = newStep;
        }

        public ICommand InsertStep => _insertStep;

        #endregion

        #region Delete
        /// <summary>
        /// Removes the selected row, then compacts sentence numbers if that removal emptied its
        /// sentence, before rebuilding totals, step numbers and backgrounds.
        /// </summary>
        private void OnDeleteStep()
        {
            var item = SelectedItem as PlayStepViewModel;
            Steps.Remove(item);
            NumberSentenceIndexes(item);
            NumberTotalIndexes();
            NumberAllSteps();
        }

        /// <summary>
        /// 確認句子編號
        /// </summary>
        private void NumberSentenceIndexes(StepViewModel vm = null)
        {
            // Sentence numbers are copied first because setting a row's SentenceIndex below
            // ripples into neighbours through OnSetSentenceIndex; the copy keeps the original
            // grouping.
            List<LedIndex> indexes = new List<LedIndex>();
            {
                foreach (var item in Steps) { indexes.Add(item.SentenceIndex); }

                if (indexes.Count == 0) { return; }
                // If the deleted row's sentence still has rows there is no gap and nothing is
                // renumbered; with no vm the renumbering always runs.
                if ((vm != null) && (indexes.IndexOf(vm.SentenceIndex) >= 0)) { return; }
            }

            {
                // Gives each run of equal numbers the next consecutive number from 0. Example:
                // [0,0,2,2,3] becomes [0,0,1,1,2].
                LedIndex inc = 0;
                LedIndex preIndex = indexes[0];
                for (var i = 0; i < indexes.Count; i++)
                {
                    if (preIndex != indexes[i])
                    {
                        inc += 1;
                    }
                    Steps[i].SentenceIndex = inc;
                    preIndex = indexes[i];
                }
            }
        }

        private bool CanDeleteStep()=>SelectedItem != null;

        private static ICommand _deleteStep;
        public static ICommand DeleteStep => _deleteStep;

        /// <summary>
        /// Deletes every row sharing the selected row's sentence number, then renumbers so later
        /// sentences close the gap: deleting sentence 1 of [0,1,2] leaves [0,2], which becomes
        /// [0,1].
        /// </summary>
        private void OnDeleteSentence()
        {
            var list = GetSentence((SelectedItem as PlayStepViewModel).SentenceIndex);
            foreach (var item in list) { Steps.Remove(item as PlayStepViewModel); }
            NumberTotalIndexes();
            NumberSentenceIndexes();
            NumberAllSteps();
        }

        /// <summary>
        /// Collects matching rows into a separate list, so OnDeleteSentence removes them from Steps
        /// without changing Steps while enumerating it.
        /// </summary>
        private List<StepViewModel> GetSentence(int index)
        {
            List<StepViewModel> list = new List<StepViewModel>();
            foreach (PlayStepViewModel item in Steps)
            {
                if (item.SentenceIndex == index) { list.Add(item); }
            }
            return list;
        }

        private bool CanDeleteSentence()=>SelectedItem != null;

        private static ICommand _deleteSentence;
        public static ICommand DeleteSentence => _deleteSentence;

        private bool CanDeleteAll()=>Steps.Count > 0;

        /// <summary>
        /// Asks for confirmation and stops on No. Rows are detached by hand before Clear because
        /// its Reset notification carries no old items for the change handler.
        /// </summary>
        private void OnDeleteAll()
        {
            if (MessageService.Show("M0072") == MessageBoxResult.No) { return; }
            for (var i = 0; i < Steps.Count; i++)
            {
                Steps[i].Container = null;
            }
            Steps.Clear();
        }
        private static ICommand _deleteAll;
        public static ICommand DeleteAll => _deleteAll;
        #endregion

        #region Select item
        /// <summary>
        /// -1 means nothing is selected.
        /// </summary>
        private int _selectedIndex = -1;
        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    RaisePropertyChanged(nameof(SelectedIndex));
                }
            }
        }

        private ViewModelBase _selectedItem;
        public ViewModelBase SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(nameof(SelectedItem));
                }
            }
        }
        #endregion

        public ObservableCollection<PlayStepViewModel> Steps { get; private set; }

        /// <summary>
        /// For one act-channel slot across all rows: a slot that is set and differs from channel
        /// takes channel when the row's act light source offers it, otherwise it is cleared to
        /// Unset; unset slots and slots already equal stay as they are. index must fit every row's
        /// ActChannels.
        /// </summary>
        public void SyncActChannels(int index, LedChannel channel)
        {
            foreach (var item in Steps)
            {
                if ((item.ActChannels[index] != LedChannel.Unset)  // 非空白
                 && (item.ActChannels[index] != channel))          // 與目前選定的不同
                {
                    var actVio = item.ActVio;
                    if (actVio.Channels.Contains(channel)) { item.ActChannels[index] = channel; }
                    else { item.ActChannels[index] = LedChannel.Unset; }
                }
            }
        }

        /// <summary>
        /// The four extension choices offered for each step.
        /// </summary>
        public static LedExtension[] Exts { get; } = { LedExtension.Ext1, LedExtension.Ext2, LedExtension.Ext3, LedExtension.Ext4 };
    }

    /// <summary>
    /// Base for rows in Steps. Container is set and cleared by the SentenceViewModel change handler
    /// and lets a row report sentence-number changes back.
    /// </summary>
    abstract class StepViewModel : ViewModelBase
    {
        public SentenceViewModel Container;
        /// <summary>
        /// Mute length bounds and step: 4 to 15000 in steps of 4.
        /// </summary>
        public static int MinMuteLength => 4;
        public static int MaxMuteLength => 15000;
        public static int MuteLengthIncrement => 4;

        #region TotalStep index
        private LedIndex _totalIndex;

        public LedIndex TotalIndex
        {
            get => _totalIndex;
            set
            {
                if (_totalIndex != value)
                {
                    _totalIndex = value;
                    RaisePropertyChanged(nameof(TotalIndex));
                }
            }
        }
        #endregion

        #region Play step index
        private LedIndex _sentenceIndex;
        public LedIndex SentenceIndex
        {
            get => _sentenceIndex;
            set
            {
                if (_sentenceIndex != value)
                {
                    _sentenceIndex = value;
                    RaisePropertyChanged(nameof(SentenceIndex));
                    // The container is told only when attached, so rows numbered in an initializer
                    // before Add, or detached rows, change without moving neighbours.
                    if (Container != null) { Container.OnSetSentenceIndex(this); }
                }
            }
        }

        /// <summary>
        /// Choices for this row's sentence number. selfIndex counts earlier rows of the same
        /// sentence, so 0 means the row opens its sentence. An opening row gets the previous and
        /// its own number, other rows their own and the next, plus the previous when above 0;
        /// sentence 0 never offers -1. Example: the third row of sentence 2 gets [1,2,3], displayed
        /// "2","3","4". Container must be set.
        /// </summary>
        public LedIndex[] SentenceIndexes
        {
            get
            {
                int toggleIndex = 0;
                int selfIndex = -1;
                foreach (var item in Container.Steps)
                {
                    if (item.SentenceIndex == SentenceIndex)
                    {
                        if (item == this)
                        {
                            selfIndex = toggleIndex;
                            break;
                        }
                        else { toggleIndex++; }
                    }
                }
                if (SentenceIndex == 0)
                {
                    return selfIndex == 0 ? new LedIndex[] { SentenceIndex }
                                          : new LedIndex[] { SentenceIndex, (LedIndex)(SentenceIndex + 1) };
                }
                else
                {
                    return selfIndex == 0 ? new LedIndex[] { (LedIndex)(SentenceIndex - 1), SentenceIndex }
                                          : new LedIndex[] { (LedIndex)(SentenceIndex - 1), SentenceIndex, (LedIndex)(SentenceIndex + 1) };
                }
            }
        }
        #endregion

        #region Step in play step index
        private LedIndex _stepIndex;
        public LedIndex StepIndex
        {
            get => _stepIndex;
            set
            {
                if (_stepIndex != value)
                {
                    _stepIndex = value;
                    RaisePropertyChanged(nameof(StepIndex));
                }
            }
        }
        #endregion

        private Brush _background;
        public Brush Background
        {
            get => _background;
            set
            {
                if (_background != value)
                {
                    _background = value;
                    RaisePropertyChanged(nameof(Background));
                }
            }
        }
    }
}
