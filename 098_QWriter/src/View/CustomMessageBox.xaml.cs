using System.Windows;

namespace Q_Writer.View
{
    /// <summary>
    /// Interaction logic for CustomMessageBox.xaml: The message box of MessageBoxService.ShowMessage; its view model is a CustomMessageBoxViewModel.
    /// </summary>
    public partial class CustomMessageBox : Window
    {
        public CustomMessageBox()
        {
            InitializeComponent();
        }
    }
}
