/*
 * Data grid panel for the OKAY_2STEP pin type whose constructor loads the markup and whose key
 * changes go to the base class.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QSpeech.Gui
{
    public partial class NY3Oky2StepDataGridPanel: NY3DataGrid
    {
        public NY3Oky2StepDataGridPanel()
        {
            InitializeComponent();
        }

        protected override void OnPreviewKeyChange(bool up_down, object sender, RoutedEventArgs e)
        {
            // Passes the OKAY_2STEP pin type along with the unchanged arguments.
            OnPreviewKeyChange(up_down, sender, e, Quaneno.Bin.Core.Options.PinType.OKAY_2STEP);
        }
    }
}
