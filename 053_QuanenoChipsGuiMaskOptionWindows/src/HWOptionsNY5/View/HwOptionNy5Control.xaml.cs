using System.Windows.Controls;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY5.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY5.View
{
    /// <summary>
    /// The NY5 option editor of the bodies with an IR-capable pin: the pin grid and the IR, pull-high, VDD, PWM current and clock panels.
    /// </summary>
    public partial class HwOptionNy5Control : UserControl
    {
        /// <summary>
        /// The engineer mode flags are accepted but not read here.
        /// </summary>
        public HwOptionNy5Control(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            InitializeComponent();
            DataContext = new HwOptionNy5ViewModel(maskRom, config);
        }
    }
}
