/*
 * Keeps the resample combo box limited to typed digits by cancelling paste and filtering keys
 * before the control handles them.
 */
using System.Linq;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// Interaction logic for ResampleWindow.xaml
    /// </summary>
    public partial class ResampleWindow : BaseWindow
    {
        public ResampleWindow()
        {
            InitializeComponent();
        }

        private void ComboBoxPreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste)
            {
                e.Handled = true;
            }
        }

        private void ComboBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Digits from the top row or the number pad pass, as do the listed editing and
            // navigation keys; the negated All is true only when the key is in that list. Key.A,
            // for example, is marked handled and ignored.
            if (((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||
                (e.Key >= Key.D0 && e.Key <= Key.D9) ||
                !new[] { Key.Back, Key.Return, Key.Execute, Key.Tab, Key.Left, Key.Right }.All(key => key != e.Key)))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }
    }
}
