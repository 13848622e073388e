using System.Windows;
using Q_Writer.ViewModel;

namespace Q_Writer.View
{
    /// <summary>
    /// Interaction logic for SupportOtpListView.xaml: Lists the supported OTP bodies.
    /// </summary>
    public partial class SupportOtpListView : Window
    {
        public SupportOtpListView(SupportChipListViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
