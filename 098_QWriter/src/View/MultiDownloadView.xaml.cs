using System.Windows;

namespace Q_Writer.View
{
    /// <summary>
    /// Interaction logic for MultiDownloadView.xaml: Shows the download on several writers; its view model is a MultiDownloadViewModel.
    /// </summary>
    public partial class MultiDownloadView : Window
    {
        public MultiDownloadView()
        {
            InitializeComponent();
        }
    }
}
