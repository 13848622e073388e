using System.Windows.Controls;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY5.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY5.View
{
    /// <summary>
    /// The NY5 option editor of the bodies without an IR-capable pin: the IR panels are left out.
    /// </summary>
    public partial class HwOptionNy5NoIRControl : UserControl
    {
        /// <summary>
        /// The engineer mode flags are accepted but not read here.
        /// </summary>
        public HwOptionNy5NoIRControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            InitializeComponent();
            DataContext = new HwOptionNy5ViewModel(maskRom, config);
        }
    }
}
