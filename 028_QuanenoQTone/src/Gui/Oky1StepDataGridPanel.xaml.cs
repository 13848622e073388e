/*
 * Step grid panel that loads its markup and answers Shift+Up or Shift+Down by cycling values,
 * resolving output-signal columns under the Control_1 pin type.
 */
using System.Windows;
using System.Windows.Controls;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// Oky1StepDataGridPanel.xaml 的交互逻辑
    /// </summary>
    public partial class Oky1StepDataGridPanel
    {
        public Oky1StepDataGridPanel()
        {
            InitializeComponent();
        }
        protected override void OnPreviewKeyChange(bool up_down, object sender, RoutedEventArgs e)
        {
            OnPreviewKeyChange(up_down, sender, e, PinType.Control_1);
        }
    }
}
