using GalaSoft.MvvmLight;

namespace Quaneno.QCode.Wpf.ViewModel.VoiceFile
{
    /// <summary>
    /// One entry of an option list of the voice file dialog: the value it stands for, the text
    /// shown for it, an optional group label, and whether it can be chosen at the file's current
    /// settings.
    /// </summary>
    internal class SelectedItemViewModel<T> : ViewModelBase
    {
        private bool _IsSelectable = true;

        public T Value { get; set; }

        public string Text { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Every entry starts selectable; the option lists take away the ones the file's sample
        /// rate or bandwidth does not support.
        /// </summary>
        public bool IsSelectable
        {
            get => _IsSelectable;
            set
            {
                if (_IsSelectable != value)
                {
                    _IsSelectable = value;
                    RaisePropertyChanged(nameof(IsSelectable));
                }
            }
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
