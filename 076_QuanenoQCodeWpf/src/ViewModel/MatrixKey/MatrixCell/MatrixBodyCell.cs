/*
 * A grid body cell that shows its given text in black rather than the base white.
 */
using System.Windows.Media;

namespace Quaneno.QCode.Wpf.ViewModel.MatrixKey.MatrixCell {
    class MatrixBodyCell : MatrixCellBase {
        public MatrixBodyCell(string text) {
            Foreground = Brushes.Black;
            Text = text;
        }
    }
}
