/*
 * Pairs a fixed display name with a value of type T for one selectable choice. Both are set once
 * in the constructor, the value is read through the internal GetValue, and IsSelected raises a
 * change notification only when it actually changes.
 */
using Miviria.Config.Core;

namespace Miviria.Config.Ny5.ViewModel
{
    public class OptionViewModel<T> : ViewModelBase
    {
        private readonly string _displayName;
        private readonly T _value;
        private bool _isSelected;

        public OptionViewModel(string displayName, T value)
        {
            _displayName = displayName;
            _value = value;
        }

        public string DisplayName
        {
            get { return _displayName; }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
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
