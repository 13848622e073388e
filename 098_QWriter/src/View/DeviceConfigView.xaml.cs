using System.Windows;

namespace Q_Writer.View
{
    /// <summary>
    /// Interaction logic for DeviceConfigView.xaml: Shows the configuration read from a writer; its view model is a DeviceConfigViewModel.
    /// </summary>
    public partial class DeviceConfigView : Window
    {
        public DeviceConfigView()
        {
            InitializeComponent();
        }
    }
}
