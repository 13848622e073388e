/*
 * Step grid panel that loads its markup and answers Shift+Up or Shift+Down by cycling values,
 * resolving output-signal columns under the Sync pin type.
 */
using System.Windows;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// Oky2StepDataGridPanel.xaml 的交互逻辑
    /// </summary>
    public partial class Oky2StepDataGridPanel
    {
        public Oky2StepDataGridPanel()
        {
            InitializeComponent();
        }
        protected override void OnPreviewKeyChange(bool up_down, object sender, RoutedEventArgs e)
        {
            OnPreviewKeyChange(up_down, sender, e, PinType.Sync);
        }
    }
}
