using System.Windows;

namespace Q_Writer.View
{
    /// <summary>
    /// Interaction logic for CPDeviceIDView.xaml: Shows the device ID for chip probing.
    /// </summary>
    public partial class CPDeviceIDView : Window
    {
        public CPDeviceIDView()
        {
            InitializeComponent();
        }
    }
}
