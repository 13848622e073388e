using System.Windows;
using Q_Writer.ViewModel;

namespace Q_Writer.View
{
    /// <summary>
    /// Interaction logic for SupportSpiFlashListView.xaml: Lists the supported SPI flashes of the engineer view model.
    /// </summary>
    public partial class SupportSpiFlashListView : Window
    {
        public SupportSpiFlashListView(EngineerViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
