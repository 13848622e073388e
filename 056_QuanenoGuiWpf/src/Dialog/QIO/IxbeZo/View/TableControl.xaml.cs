namespace Quaneno.Gui.Wpf.Dialog.QIO.IxbeZo.View
{
    /// <summary>
    /// Interaction logic for TableControl.xaml
    /// </summary>
    public partial class TableControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Code-behind holds no logic; all behaviour lives in the bound view models.
        /// </summary>
        public TableControl()
        {
            InitializeComponent();
        }
    }
}
