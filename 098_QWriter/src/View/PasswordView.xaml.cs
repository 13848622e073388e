using System.Windows;

namespace Q_Writer.View
{
    /// <summary>
    /// Interaction logic for PasswordView.xaml: Asks for a password; its view model is a PasswordViewModel.
    /// </summary>
    public partial class PasswordView : Window
    {
        public PasswordView()
        {
            InitializeComponent();
        }
    }
}
