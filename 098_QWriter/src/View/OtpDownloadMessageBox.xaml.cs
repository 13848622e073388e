using System.Windows;

namespace Q_Writer.View
{
    /// <summary>
    /// Interaction logic for OtpDownloadMessageBox.xaml: Confirms an OTP download; its view model is an OtpDownloadMgViewModel.
    /// </summary>
    public partial class OtpDownloadMessageBox : Window
    {
        public OtpDownloadMessageBox()
        {
            InitializeComponent();
        }
    }
}
