/*
 * Code-behind for the IxbeZo hardware-option window: it builds the XAML content, then passes a new
 * view model made from the mask ROM and config to Initialize, with the project name.
 */
using System.Windows;
using System.Windows.Controls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsIxbeZo.View
{
    /// <summary>
    /// HwOptionIxbeZoWindow.xaml 的互動邏輯
    /// </summary>
    public partial class HwOptionIxbeZoWindow
    {
        public HwOptionIxbeZoWindow(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode, string projectName)
        {
            InitializeComponent();
            Initialize(new ViewModel.HwOptionIxbeZoViewModel(maskRom, config), config, projectName, "");
        }
    }
}
