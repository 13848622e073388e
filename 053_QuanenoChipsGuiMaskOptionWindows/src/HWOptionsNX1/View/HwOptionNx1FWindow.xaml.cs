/*
 * Creates the NX1F hardware-option window. It builds an HwOptionNx1ViewModel and hands it, with
 * the config and project name, to the base HwOptionWindow's Initialize, with no layout or VDD
 * handling of its own.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.View
{
    /// <summary>
    /// HwOptionNx1FWindow.xaml 的互動邏輯
    /// </summary>
    public partial class HwOptionNx1FWindow : HwOptionWindow
    {
        public HwOptionNx1FWindow(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode, string projectName)
        {
            InitializeComponent();
            HwOptionNx1ViewModel viewModel = new HwOptionNx1ViewModel(maskRom, config, false, false);
            Initialize(viewModel, config, projectName);
        }
    }
}
