using GalaSoft.MvvmLight;
using System.Windows.Media;

namespace Quaneno.QSound.Gui.Dialog.DemoDialog.ViewModels
{
    /// <summary>
    /// One entry of an option list: the value it stands for, the text shown for it, whether it can
    /// be chosen at the file's current settings, and the colour of its text.
    /// </summary>
    internal class SelectedItemViewModel<T> : ViewModelBase
    {
        private bool _IsSelectable = true;

        public T Value { get; set; }

        public string Text { get; set; }

        public Brush ForegroundColor { get; set; } = Brushes.Black;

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
