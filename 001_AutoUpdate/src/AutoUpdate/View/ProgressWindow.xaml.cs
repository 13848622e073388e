using System.Windows;

namespace AutoUpdate.View
{
    /// <summary>
    /// Shows the download progress; the download closes it when done or cancelled.
    /// </summary>
    public partial class ProgressWindow : Window
    {
        public ProgressWindow()
        {
            InitializeComponent();
        }
    }
}
