/*
 * A XAML data grid panel that loads its markup and fixes the pin type used for preview key
 * changes.
 */
using Quaneno.Bin.Core.Options;
using System.Windows;
using System.Windows.Controls;
using Quaneno.Bin.Core;
using Quaneno.QSpeech.Core;

namespace Quaneno.QSpeech.Gui
{
    public partial class NY4Oky1StepDataGridPanel : NY3DataGrid
    {
        public NY4Oky1StepDataGridPanel()
        {            
            InitializeComponent();
        }

        protected override void OnPreviewKeyChange(bool up_down, object sender, RoutedEventArgs e)
        {
            // Forwards the flag, sender and event unchanged to the four-argument overload, always
            // with PinType.Check.
            OnPreviewKeyChange(up_down, sender, e, PinType.Check);
        }
    }
}
