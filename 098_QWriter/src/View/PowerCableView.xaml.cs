using System.Windows;

namespace Q_Writer.View
{
    /// <summary>
    /// Interaction logic for PowerCableView.xaml: Asks about the power cable; its view model is a PowerCableViewModel.
    /// </summary>
    public partial class PowerCableView : Window
    {
        public PowerCableView()
        {
            InitializeComponent();
        }
    }
}
