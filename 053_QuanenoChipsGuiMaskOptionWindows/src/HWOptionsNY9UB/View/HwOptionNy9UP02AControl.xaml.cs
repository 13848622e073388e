/*
 * Builds the UP02A option panel: it loads its markup, then wraps the mask ROM and window config in
 * a new view model and makes it the data context for binding.
 */
using System.Windows.Controls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.ViewModel;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.View
{
    public partial class HwOptionNy9UP02AControl : UserControl
    {
        public HwOptionNy9UP02AControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config,
            bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            InitializeComponent();

            HwOptionNy9UP02AViewModel viewModel = new HwOptionNy9UP02AViewModel(maskRom, config);

            DataContext = viewModel;
        }
    }
}
