/*
 * Code-behind that loads the XAML layout and then binds it to a new HwOptionNy9SViewModel built
 * from the mask ROM and config, so each control owns its own view model.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9S.ViewModel;
using Quaneno.Core;
using System.Windows.Controls;
using Quaneno.Chips.Gui.Microns;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9S.View
{
    /// <summary>
    /// HwOptionNy9SControl.xaml 的交互逻辑
    /// </summary>
    public partial class HwOptionNy9SControl : UserControl
    {
        public HwOptionNy9SControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            InitializeComponent();
            this.DataContext = new HwOptionNy9SViewModel(maskRom, config);
        }
    }
}
