using System.Windows.Controls;

namespace Quaneno.Gui.Wpf.Dialog.LEDStrip
{
    /// <summary>
    /// SyncPlayControl.xaml の相互作用ロジック
    /// </summary>
    public partial class SyncPlayControl : UserControl
    {
        /// <summary>
        /// This panel only loads its markup.
        /// </summary>
        public SyncPlayControl()
        {
            InitializeComponent();
        }
    }
}
