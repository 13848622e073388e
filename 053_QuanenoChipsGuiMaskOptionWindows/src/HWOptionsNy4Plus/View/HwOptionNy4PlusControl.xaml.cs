/*
 * Hosts the hardware-option editor as an embeddable control: it builds a HwOptionNy4PlusViewModel
 * over the given mask ROM and configuration and binds it as DataContext for the XAML bindings.
 */
using System.Windows;
using System.Windows.Controls;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNy4Plus.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNy4Plus.View
{
    public partial class HwOptionNy4PlusControl
    {
        public HwOptionNy4PlusControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            InitializeComponent();
            var viewModel = new HwOptionNy4PlusViewModel(maskRom, config);
            DataContext = viewModel;
        }
    }
}
