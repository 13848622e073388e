/*
 * Data grid panel for the OKAY_1STEP pin type, built the same way as the other step grids here.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QSpeech.Gui
{
    public partial class NY3Oky1StepDataGridPanel: NY3DataGrid
    {
        public NY3Oky1StepDataGridPanel()
        {
            InitializeComponent();
        }

        protected override void OnPreviewKeyChange(bool up_down, object sender, RoutedEventArgs e)
        {
            // Forwards each up or down key change to the base overload with OKAY_1STEP attached.
            OnPreviewKeyChange(up_down, sender, e, Quaneno.Bin.Core.Options.PinType.OKAY_1STEP);
        }
    }
}
