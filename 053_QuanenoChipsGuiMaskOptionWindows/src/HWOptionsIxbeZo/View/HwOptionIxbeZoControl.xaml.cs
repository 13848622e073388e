using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsIxbeZo.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;
using System.Windows.Controls;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsIxbeZo.View
{
    /// <summary>
    /// HwOptionIxbeZoControl.xaml 的交互逻辑
    /// </summary>
    public partial class HwOptionIxbeZoControl : UserControl
    {
        /// <summary>
        /// isEngineerMode and isQuanenoEngineerMode are accepted but not used here; the view model
        /// receives only maskRom and config.
        /// </summary>
        public HwOptionIxbeZoControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            InitializeComponent();

            var viewModel = new HwOptionIxbeZoViewModel(maskRom, config);
            DataContext = viewModel;
        }
    }
}
