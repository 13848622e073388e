/*
 * Wraps one selectable choice: a fixed display name and a fixed value, plus an IsSelected flag.
 * GetValue hands the value back to code in the same assembly.
 */
namespace Miviria.Config.Valratra.ViewModel
{
    public class OptionViewModel<T> : ViewModelBase
    {
        #region Fields
        private readonly string _displayName;
        private readonly T _value;
        private bool _isSelected;
        #endregion// Fields

        #region Constructors
        public OptionViewModel(string displayName, T value)
        {
            _displayName = displayName;
            _value = value;
        }
        #endregion// Constructors
        #region Properties
        public string DisplayName
        {
            get { return _displayName; }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Assigning the current value again raises no notification.
                if (value == _isSelected)
                    return;

                _isSelected = value;

                this.OnPropertyChanged("IsSelected");
            }
        }
        #endregion// Properties
        #region Methods
        internal T GetValue()
        {
            return _value;
        }
        #endregion// Methods
    }
}
