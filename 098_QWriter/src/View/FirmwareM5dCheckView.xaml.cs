using System.Windows;

namespace Q_Writer.View
{
    /// <summary>
    /// Interaction logic for FirmwareM5dCheckView.xaml: Checks the MD5 of a writer firmware.
    /// </summary>
    public partial class FirmwareM5dCheckView : Window
    {
        public FirmwareM5dCheckView()
        {
            InitializeComponent();
        }
    }
}
