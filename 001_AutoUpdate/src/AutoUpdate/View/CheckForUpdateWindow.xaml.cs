using System.Windows;

namespace AutoUpdate.View
{
    /// <summary>
    /// Check for Updates: version, last update, check frequency and "Check Now".
    /// </summary>
    public partial class CheckForUpdateWindow : Window
    {
        public CheckForUpdateWindow()
        {
            InitializeComponent();
        }
    }
}
