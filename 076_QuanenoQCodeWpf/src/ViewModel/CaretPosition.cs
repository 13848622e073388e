/*
 * Three observable integers a view can bind to. Each setter compares before storing and raises
 * PropertyChanged through MvvmLight's ViewModelBase only on a real change.
 */
using GalaSoft.MvvmLight;

namespace Quaneno.QCode.Wpf.ViewModel
{
    /// <summary>
    /// Where the caret of the editor stands, as the status bar shows it.
    /// </summary>
    public class CaretPosition : ViewModelBase
    {
        private int _line;
        private int _column;
        /// <summary>
        /// Nothing checks these against the text: any int, negatives included, is stored as given.
        /// </summary>
        private int _charOffset;

        public int Line
        {
            get => _line;
            set
            {
                // This guard stops repeated caret moves to the same spot from raising
                // PropertyChanged and refreshing the view.
                if (_line != value)
                {
                    _line = value;
                    RaisePropertyChanged(nameof(Line));
                }
            }
        }

        public int Column
        {
            get => _column;
            set
            {
                if (_column != value)
                {
                    _column = value;
                    RaisePropertyChanged(nameof(Column));
                }
            }
        }

        public int CharOffset
        {
            get => _charOffset;
            set
            {
                if (_charOffset != value)
                {
                    _charOffset = value;
                    RaisePropertyChanged(nameof(CharOffset));
                }
            }
        }
    }
}
