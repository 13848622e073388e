/*
 * Code-behind for a WPF hardware-option window. The constructor loads the XAML, builds an
 * HwOptionNy8B072AViewModel from the mask ROM, config and mode flags, and passes it to the base
 * Initialize with the project name and an empty string. It then adjusts margins and a column width
 * on controls declared in the XAML.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Core;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    /// Interaction logic for HwOptionNy8B072AWindow.xaml
    public partial class HwOptionNy8B072AWindow : HwOptionWindow
    {
        public HwOptionNy8B072AWindow(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false, string projectName = "")
        {
            InitializeComponent();
            var viewModel = new HwOptionNy8B072AViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode);
            Initialize(viewModel, config, projectName, "");

            ChangeLayoutHeight();
            // Auto sizes the Schmitt column to its content, replacing the width the XAML gave it.
            InputVoltageLevelView.SchmittColumnDef.Width = System.Windows.GridLength.Auto;
        }
        
        /// <summary>
        /// Gives the three option groups a top margin of 5 and a bottom margin of 1, and gives
        /// noiseFilter a left margin of 5 as well.
        /// </summary>
        private void ChangeLayoutHeight()
        {
            this.noiseFilter.Margin = new System.Windows.Thickness(5, 5, 0, 1);
            this.startupTime.Margin = new System.Windows.Thickness(0, 5, 0, 1);
            this.irCurrent.Margin = new System.Windows.Thickness(0, 5, 0, 1);
        }
    }
}
