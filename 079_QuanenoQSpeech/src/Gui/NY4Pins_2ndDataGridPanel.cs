namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// Interaction logic for NY4Pins_2ndDataGridPanel.xaml
    /// </summary>
    public partial class NY4Pins_2ndDataGridPanel : NY4DataGrid
    {
        /// <summary>
        /// The cell-selection handler is wired in the markup to DataGridGotFocus, a member this
        /// class inherits from NY4DataGrid rather than defines.
        /// </summary>
        public NY4Pins_2ndDataGridPanel()
        {
            InitializeComponent();
        }
    }
}
