/*
 * Sets up the option window for one chip variant: it loads its markup, attaches a view model built
 * from the mask ROM, config and mode flags, then makes two Schmitt columns fit their content.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    public partial class HwOptionNy8A054AWindow : HwOptionWindow
    {
        public HwOptionNy8A054AWindow(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false, string projectName = "")
        {
            // Must run first, because the named views changed below exist only once the markup is
            // loaded.
            InitializeComponent();
            this.Initialize(new HwOptionNy8A054AViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode), config, projectName);
            this.InputVoltageLevelView.SchmittColumnDef.Width = System.Windows.GridLength.Auto;
            this.PBInputVoltageLevelView.SchmittColumnDef.Width = System.Windows.GridLength.Auto;
        }
    }
}
