/*
 * Builds the NY9T hardware option window. It loads its XAML, creates an HwOptionNy9TViewModel from
 * the mask ROM and configuration, and passes that view model, the configuration, the project name
 * and an empty string to the inherited HwOptionWindow.Initialize.
 */
using System.Windows.Controls;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9T.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9T.View
{
    /// <summary>
    /// HwOptionNy9TWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HwOptionNy9TWindow : HwOptionWindow
    {
        /// <summary>
        /// 硬件选项页面
        /// </summary>
        /// <param name="maskRom">maskRom对象</param>
        /// <param name="config">配置</param>
        public HwOptionNy9TWindow(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode, string projectName)
        {
            InitializeComponent();
            var hwOptionNy9TViewModel = new HwOptionNy9TViewModel(maskRom, config);
            Initialize(hwOptionNy9TViewModel, config, projectName, string.Empty);
        }
    }
}
