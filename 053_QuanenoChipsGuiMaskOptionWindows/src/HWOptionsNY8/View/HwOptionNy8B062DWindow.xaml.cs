/*
 * Builds this variant's option window. It loads the markup, attaches a view model over the mask
 * ROM, config and mode flags, then sizes the Schmitt column to its content.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    public partial class HwOptionNy8B062DWindow : HwOptionWindow
    {
        public HwOptionNy8B062DWindow(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false, string projectName = "")
        {
            InitializeComponent();
            // projectName is passed to the base Initialize, not to the view model.
            this.Initialize(new HwOptionNy8B062DViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode), config, projectName);
            this.InputVoltageLevelView.SchmittColumnDef.Width = System.Windows.GridLength.Auto;
        }
    }
}
