using System.Windows;

namespace Q_Writer.View
{
    /// <summary>
    /// Interaction logic for OtpSelectView.xaml: Chooses the target OTP body; its view model is an OtpSelectViewModel.
    /// </summary>
    public partial class OtpSelectView : Window
    {
        public OtpSelectView()
        {
            InitializeComponent();
        }
    }
}
