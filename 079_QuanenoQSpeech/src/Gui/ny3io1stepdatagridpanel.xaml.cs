/*
 * Data grid panel for the IO_1STEP pin type that loads its markup and routes key changes to the
 * base class.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QSpeech.Gui
{
    public partial class NY3Io1StepDataGridPanel: NY3DataGrid
    {
        public NY3Io1StepDataGridPanel()
        {
            InitializeComponent();
        }

        protected override void OnPreviewKeyChange(bool up_down, object sender, RoutedEventArgs e)
        {
            // Forwards the unchanged arguments to the base overload, adding this grid's pin type.
            OnPreviewKeyChange(up_down, sender, e, Quaneno.Bin.Core.Options.PinType.IO_1STEP);
        }
    }
}
