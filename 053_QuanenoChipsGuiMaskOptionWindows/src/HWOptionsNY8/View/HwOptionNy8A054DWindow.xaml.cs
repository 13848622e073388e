/*
 * Builds the option window for this chip variant. The markup is loaded, and a matching view model
 * is created from the mask ROM, config and both mode flags. Two Schmitt columns are then set to
 * size to their content.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    /// <summary>
    /// HwOptionNy8A054DWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class HwOptionNy8A054DWindow : HwOptionWindow
    {
        public HwOptionNy8A054DWindow(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false, string projectName = "")
        {
            InitializeComponent();
            this.Initialize(new HwOptionNy8A054DViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode), config, projectName);
            // Auto sizes the column to its widest cell instead of a fixed or star width.
            this.InputVoltageLevelView.SchmittColumnDef.Width = System.Windows.GridLength.Auto;
            this.PBInputVoltageLevelView.SchmittColumnDef.Width = System.Windows.GridLength.Auto;
        }
    }
}
