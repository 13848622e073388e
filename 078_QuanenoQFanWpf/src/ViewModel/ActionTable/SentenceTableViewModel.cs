/*
 * Mirrors the loaded project's sentences for the sentence grid and tracks which one is selected.
 * Each project load stores the DataItem, hooks the action service's ImportSentences event and
 * rebuilds Items. Choosing a row sets the service's CurrentSentence and raises SelectedChanged
 * with that sentence, or with null when the index is out of range. Every command edits the service
 * first and then calls Refresh with the index to select, which rebuilds Items from the service and
 * announces the selection again.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.Service;

namespace Quaneno.QFan.Wpf.ViewModel.ActionTable
{
    /// <summary>
    /// The sentences of the loaded project; the selected one is the action service's current
    /// sentence, whose steps the step table shows.
    /// </summary>
    public class SentenceTableViewModel : ViewModelBase
    {
        /// <summary>
        /// -1 means that no sentence is chosen.
        /// </summary>
        private int _SelectedIndex = -1;
        private ICommand _AddCommand;
        private ICommand _InsertCommand;
        private ICommand _RemoveCommand;
        private ICommand _MoveUpCommand;
        private ICommand _MoveDownCommand;

        public event Action<Sentence> SelectedChanged;

        public SentenceTableViewModel(DataService service)
        {
            service.OnLoad += (DataItem item) =>
            {
                Item = item;
                item.ActionService.ImportSentences += (e) => Refresh(SelectedIndex);
                // Selects the first sentence, or -1 when the project has none.
                Refresh(item.ActionService.Sentences.Count > 0 ? 0 : -1);
            };
        }

        private DataItem Item { get; set; }

        private ActionService ActService => Item?.ActionService;

        public ObservableCollection<Sentence> Items { get; } = new ObservableCollection<Sentence>();

        public int SelectedIndex
        {
            get => _SelectedIndex;
            set
            {
                if (_SelectedIndex != value)
                {
                    _SelectedIndex = value;
                    RaisePropertyChanged(nameof(SelectedIndex));
                    // An out-of-range value such as -1 is still stored and announced, but it
                    // leaves CurrentSentence untouched and reports null.
                    if (ActService != null && ActService.ValidSentenceIndex(value))
                    {
                        ActService.CurrentSentence = value;
                        SelectedChanged?.Invoke(ActService.Sentences[value]);
                    }
                    else
                    {
                        SelectedChanged?.Invoke(null);
                    }
                }
            }
        }

        private void Refresh(int selected)
        {
            Items.Clear();
            if (ActService != null)
            {
                foreach (var sentence in ActService.Sentences)
                {
                    Items.Add(sentence);
                }
            }
            // -2 is never passed as a selection, so the setter's equality check always fails and
            // SelectedChanged fires even when the index is unchanged. After removing sentence 1 of
            // 3, index 1 holds what was the third sentence, and listeners must be told.
            _SelectedIndex = -2;
            SelectedIndex = selected;
        }

        /// <summary>
        /// Commands are made on first use and cached. Each checks ActService, because there is none
        /// before the first load.
        /// </summary>
        public ICommand AddCommand => _AddCommand ?? (_AddCommand = new RelayCommand(() =>
        {
            ActService.AddSentence(Item);
            // Selects the new last sentence.
            Refresh(ActService.Sentences.Count - 1);
        }, () => ActService != null));

        public ICommand InsertCommand => _InsertCommand ?? (_InsertCommand = new RelayCommand(() =>
        {
            int index = SelectedIndex;
            // Refreshes only when the service reports that the insert succeeded, then selects
            // whatever now sits at the old index.
            if (ActService.InsertSentence(index, new Sentence(Item)))
            {
                Refresh(index);
            }
        }, () => ActService != null && ActService.ValidSentenceIndex(SelectedIndex)));

        public ICommand RemoveCommand => _RemoveCommand ?? (_RemoveCommand = new RelayCommand(() =>
        {
            int index = SelectedIndex;
            ActService.RemoveSentence(index);
            Item.RaiseProjectChange();
            // Keeps the index where possible: removing index 2 of 3 leaves 2 sentences and selects
            // min(2, 1) = 1, while removing the only sentence selects -1.
            Refresh(Math.Min(index, ActService.Sentences.Count - 1));
        }, () => ActService != null && ActService.ValidSentenceIndex(SelectedIndex)));

        public ICommand MoveUpCommand => _MoveUpCommand ?? (_MoveUpCommand = new RelayCommand(() =>
        {
            int index = SelectedIndex;
            if (ActService.Move(index, index - 1))
            {
                // The selection follows the moved sentence.
                Refresh(index - 1);
            }
        }, () => ActService != null && SelectedIndex > 0));

        /// <summary>
        /// Allowed only when there is a sentence after the selected one.
        /// </summary>
        public ICommand MoveDownCommand => _MoveDownCommand ?? (_MoveDownCommand = new RelayCommand(() =>
        {
            int index = SelectedIndex;
            if (ActService.Move(index, index + 1))
            {
                Refresh(index + 1);
            }
        }, () => ActService != null && ActService.ValidSentenceIndex(SelectedIndex + 1)));
    }
}
