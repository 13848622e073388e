using System.Windows;

namespace Q_Writer.View
{
    /// <summary>
    /// Interaction logic for IrSelectedCodeList.xaml: Chooses the IR codes to write; its view model is an IrSelectedCodeListViewModel.
    /// </summary>
    public partial class IrSelectedCodeList : Window
    {
        public IrSelectedCodeList()
        {
            InitializeComponent();
        }
    }
}
