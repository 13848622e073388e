/*
 * Pairs a fixed display name and a value of any type with a selectable flag, for a list of choices
 * in the UI. The name and value are set once in the constructor; only IsSelected changes, and it
 * notifies when it does.
 */
using Miviria.Config.Core;

namespace Miviria.Config.Ny4.ViewModel
{
    public class OptionViewModel<T> : ViewModelBase
    {
        private readonly string _displayName;
        private readonly T _value;

        public OptionViewModel(string displayName, T value)
        {
            _displayName = displayName;
            _value = value;
        }

        public string DisplayName
        {
            get { return _displayName; }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Setting the same value raises no change.
                if (value == _isSelected) return;
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        internal T GetValue()
        {
            return _value;
        }
    }
}
