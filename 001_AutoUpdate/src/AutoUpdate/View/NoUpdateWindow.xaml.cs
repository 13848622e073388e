using System.Windows;

namespace AutoUpdate.View
{
    /// <summary>
    /// Tells that the installed version is up to date.
    /// </summary>
    public partial class NoUpdateWindow : Window
    {
        public NoUpdateWindow()
        {
            InitializeComponent();
        }
    }
}
