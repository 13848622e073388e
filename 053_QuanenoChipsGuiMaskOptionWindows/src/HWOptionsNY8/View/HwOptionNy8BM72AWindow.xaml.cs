/*
 * Builds this variant's option window from the mask ROM and config, then adjusts three control
 * margins through ChangeLayoutHeight; no Schmitt column width is touched here.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    public partial class HwOptionNy8BM72AWindow : HwOptionWindow
    {
        public HwOptionNy8BM72AWindow(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false, string projectName = "")
        {
            InitializeComponent();
            this.Initialize(new HwOptionNy8BM72AViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode), config, projectName);
            // Placed after InitializeComponent, so the margins land on controls that the markup
            // has already created.
            this.ChangeLayoutHeight();
        }

        /// <summary>
        /// Thickness runs left, top, right, bottom: each control gets 5 above and 1 below, and only
        /// noiseFilter is indented 5.
        /// </summary>
        private void ChangeLayoutHeight()
        {
            this.noiseFilter.Margin = new System.Windows.Thickness(5, 5, 0, 1);
            this.startupTime.Margin = new System.Windows.Thickness(0, 5, 0, 1);
            this.irCurrent.Margin = new System.Windows.Thickness(0, 5, 0, 1);
        }
    }
}
