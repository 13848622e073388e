/*
 * Shows the HwOptionNy7 option editor as a user control that can be embedded elsewhere. Its
 * bindings come from a view model built over the given mask ROM and configuration.
 */
using System.Windows.Controls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsVALRATRA.ViewModel;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsVALRATRA.View
{
    /// <summary>
    /// Interaction logic for HwOptionNy7Control.xaml
    /// </summary>
    public partial class HwOptionNy7Control : UserControl
    {
        public HwOptionNy7Control(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            InitializeComponent();
            // The DataContext is set after InitializeComponent, so the bindings created from the
            // parsed XAML resolve against this new view model.
            this.DataContext = new HwOptionNy7ViewModel(maskRom, config);
        }
    }
}
