using System.Windows;

namespace Q_Writer.View
{
    /// <summary>
    /// Interaction logic for NY8RollingCode.xaml: Shows the NY8 rolling code setting; its view model is an UploadNY8RollingCodeViewModel.
    /// </summary>
    public partial class NY8RollingCode : Window
    {
        public NY8RollingCode()
        {
            InitializeComponent();
        }
    }
}
