/*
 * Shows the steps of one sentence, Current, as ActionModel rows and tracks the selected step. A
 * project load clears Current, and setting Current rebuilds the rows and selects the first step.
 * Each command changes the steps through the action service and then calls Refresh with the index
 * to select. HasCurrent and HasSelected guard the commands, so none runs without a sentence and a
 * loaded project, or, where needed, without a valid selection.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.Service;

namespace Quaneno.QFan.Wpf.ViewModel.ActionTable
{
    /// <summary>
    /// The steps of the sentence chosen in the sentence table.
    /// </summary>
    public class StepTableViewModel : ViewModelBase
    {
        private Sentence _Current;
        private int _SelectedIndex = -1;
        private ICommand _AddCommand;
        private ICommand _RemoveCommand;
        private ICommand _RemoveAllCommand;
        private ICommand _MoveUpCommand;
        private ICommand _MoveDownCommand;

        public StepTableViewModel(DataService service)
        {
            service.OnLoad += (DataItem item) =>
            {
                Item = item;
                // Clears the table so that steps from the earlier project are not left on screen;
                // with null, Refresh selects -1.
                Current = null;
            };
        }

        private DataItem Item { get; set; }

        private ActionService ActService => Item?.ActionService;

        public ObservableCollection<ActionModel> Items { get; } = new ObservableCollection<ActionModel>();

        /// <summary>
        /// The sentence shown; null shows none.
        /// </summary>
        public Sentence Current
        {
            get => _Current;
            set
            {
                // There is no equality check, so assigning the same sentence again still rebuilds
                // the rows and picks up steps changed in it. The selection resets to 0, or to -1
                // when the sentence is empty or null, because null > 0 is false.
                _Current = value;
                RaisePropertyChanged(nameof(Current));
                Refresh(Current?.Count > 0 ? 0 : -1);
            }
        }

        public int SelectedIndex
        {
            get => _SelectedIndex;
            set
            {
                if (_SelectedIndex != value)
                {
                    _SelectedIndex = value;
                    RaisePropertyChanged(nameof(SelectedIndex));
                }
            }
        }

        /// <summary>
        /// Makes new ActionModel wrappers on every call, so a row's model does not outlive a
        /// refresh.
        /// </summary>
        private void Refresh(int selected)
        {
            Items.Clear();
            if (Current != null)
            {
                foreach (var action in Current)
                {
                    Items.Add(new ActionModel(Item, action));
                }
            }
            SelectedIndex = selected;
        }

        private bool HasCurrent() => Current != null && ActService != null;

        /// <summary>
        /// Valid indexes run from 0 to Count - 1; with 3 steps that is 0 to 2.
        /// </summary>
        private bool HasSelected() => HasCurrent() && SelectedIndex >= 0 && SelectedIndex < Current.Count;

        public ICommand AddCommand => _AddCommand ?? (_AddCommand = new RelayCommand(() =>
        {
            ActService.AddStep(Current, new ActionItem(Item));
            // Selects the new last step.
            Refresh(Current.Count - 1);
        }, HasCurrent));

        public ICommand RemoveCommand => _RemoveCommand ?? (_RemoveCommand = new RelayCommand(() =>
        {
            int index = SelectedIndex;
            // Removes the step object found at the index, then keeps the same index or moves to
            // the new last one: removing index 2 of 3 selects min(2, 1) = 1.
            ActService.RemoveStep(Current[index]);
            Refresh(Math.Min(index, Current.Count - 1));
        }, HasSelected));

        public ICommand RemoveAllCommand => _RemoveAllCommand ?? (_RemoveAllCommand = new RelayCommand(() =>
        {
            ActService.RemoveAllStep();
            Item.RaiseProjectChange();
            // After the rows are rebuilt, nothing remains selected.
            Refresh(-1);
        }, () => HasCurrent() && Current.Count > 0));

        public ICommand MoveUpCommand => _MoveUpCommand ?? (_MoveUpCommand = new RelayCommand(() =>
        {
            int index = SelectedIndex;
            if (ActService.MoveStep(index, index - 1))
            {
                // When the service reports that the move succeeded, the selection follows the
                // moved step.
                Refresh(index - 1);
            }
        }, () => HasSelected() && SelectedIndex > 0));

        /// <summary>
        /// Allowed only when the selected step is not the last one.
        /// </summary>
        public ICommand MoveDownCommand => _MoveDownCommand ?? (_MoveDownCommand = new RelayCommand(() =>
        {
            int index = SelectedIndex;
            if (ActService.MoveStep(index, index + 1))
            {
                Refresh(index + 1);
            }
        }, () => HasSelected() && SelectedIndex < Current.Count - 1));
    }
}
