/*
 * Builds the NY9T hardware option user control. After its XAML is loaded, it wraps the given mask
 * ROM and window configuration in an HwOptionNy9TViewModel and sets that as DataContext, so the
 * control's XAML bindings resolve against that view model.
 */
using System.Windows.Controls;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9T.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9T.View
{
    /// <summary>
    /// HwOptionNy9TControl.xaml 的交互逻辑
    /// </summary>
    public partial class HwOptionNy9TControl : UserControl
    {
        /// <summary>
        /// 硬件选项控件构造函数
        /// hw
        /// </summary>
        /// <param name="maskRom">maskRom对象</param>
        /// <param name="config">芯片配置</param>
        /// <param name="isEngineerMode">mask工程师模式</param>
        /// <param name="isQuanenoEngineerMode">viewrom工程师模式</param>
        public HwOptionNy9TControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            InitializeComponent();
            var viewMode = new HwOptionNy9TViewModel(maskRom, config);
            DataContext = viewMode;
        }
    }
}
