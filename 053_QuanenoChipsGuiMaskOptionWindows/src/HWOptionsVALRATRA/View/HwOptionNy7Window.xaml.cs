/*
 * Shows the same HwOptionNy7 editor in its own window. The window hands a new view model, the
 * configuration and the project name to its HwOptionWindow base.
 */
using System.Windows.Controls;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsVALRATRA.ViewModel;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsVALRATRA.View
{
    /// <summary>
    /// Interaction logic for HwOptionNy7Window.xaml
    /// </summary>
    public partial class HwOptionNy7Window : HwOptionWindow
    {
        public HwOptionNy7Window(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode, string projectName)
        {
            InitializeComponent();
            // Initialize comes from the HwOptionWindow base and runs after the XAML is loaded. Its
            // final argument is passed as an empty string.
            Initialize(new HwOptionNy7ViewModel(maskRom, config), config, projectName,"");
        }
    }
}
