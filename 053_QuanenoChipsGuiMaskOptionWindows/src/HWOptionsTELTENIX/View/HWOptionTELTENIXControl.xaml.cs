/*
 * Code-behind that builds a HwOptionTelteNixViewModel from the mask ROM and config, makes it the
 * control's DataContext, and sizes one column of the nested LCD voltage view to its content.
 */
using Quaneno.Core;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsTELTENIX.ViewModel;
using Quaneno.Chips.Gui.Microns;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsTELTENIX.View
{
    /// <summary>
    /// HwOptionTelteNixControl.xaml 的互動邏輯
    /// </summary>
    public partial class HwOptionTelteNixControl : System.Windows.Controls.UserControl
    {
        public HwOptionTelteNixControl(IMicronMaskRom maskRom,MaskOptionWindowConfig config,bool isEngineerMode,bool isQuanenoEngineerMode)
        {
            // Must run first, because it creates the named LCDVoltageView element used below.
            InitializeComponent();
            HwOptionTelteNixViewModel viewModel = new HwOptionTelteNixViewModel(maskRom, config);
            this.DataContext = viewModel;
            this.LCDVoltageView.VLCDSourceColumnDef.Width = GridLength.Auto;
        }
    }
}
