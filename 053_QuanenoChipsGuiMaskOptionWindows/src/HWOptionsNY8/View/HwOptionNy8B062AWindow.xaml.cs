/*
 * Builds this variant's option window. The markup loads first, and a view model over the mask ROM
 * and config is attached. ChangeLayoutHeight then resets three control margins, and the Schmitt
 * column is made to fit its content.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    public partial class HwOptionNy8B062AWindow : HwOptionWindow
    {
        public HwOptionNy8B062AWindow(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false, string projectName = "")
        {
            InitializeComponent();
            this.Initialize(new HwOptionNy8B062AViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode), config, projectName);
            // Must follow InitializeComponent, because it writes to controls that the markup
            // creates.
            this.ChangeLayoutHeight();
            this.InputVoltageLevelView.SchmittColumnDef.Width = System.Windows.GridLength.Auto;
        }

        /// <summary>
        /// Thickness runs left, top, right, bottom: each control gets 5 above and 1 below, with
        /// only noiseFilter indented 5 from the left.
        /// </summary>
        private void ChangeLayoutHeight()
        {
            this.noiseFilter.Margin = new System.Windows.Thickness(5, 5, 0, 1);
            this.startupTime.Margin = new System.Windows.Thickness(0, 5, 0, 1);
            this.irCurrent.Margin = new System.Windows.Thickness(0, 5, 0, 1);
        }
    }
}
