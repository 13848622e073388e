/*
 * Builds the NY4 hardware option window: after the XAML is loaded, a view model for the given mask
 * ROM and config is passed with the project name to the base window's Initialize.
 */
using System.Windows;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY4.ViewModel;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY4.View
{
    /// <summary>
    /// HwOptionNy4Window.xaml 的交互逻辑
    /// </summary>
    public partial class HwOptionNy4Window : HwOptionWindow
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public HwOptionNy4Window(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode, string projectName)
        {
            InitializeComponent();
            Initialize(new HwOptionNy4ViewModel(maskRom, config), config, projectName, "");
        }
    }
}
