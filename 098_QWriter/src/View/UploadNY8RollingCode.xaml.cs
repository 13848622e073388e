using System.Windows;
using Q_Writer.ViewModel;

namespace Q_Writer.View
{
    /// <summary>
    /// Interaction logic for UploadNY8RollingCode.xaml: Uploads the rolling code setting read from an NY8 writer.
    /// </summary>
    public partial class UploadNY8RollingCode : Window
    {
        public UploadNY8RollingCode(UploadNY8RollingCodeViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
