using System.Windows;

namespace Q_Writer.View
{
    /// <summary>
    /// Interaction logic for ChipConfigTableView.xaml: Shows the configuration table of the chips; its view model is a ChipConfigTableViewModel.
    /// </summary>
    public partial class ChipConfigTableView : Window
    {
        public ChipConfigTableView()
        {
            InitializeComponent();
        }
    }
}
