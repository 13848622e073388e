/*
 * Opens the same editor as a window: after the XAML loads, a new HwOptionNy4PlusViewModel over the
 * mask ROM and configuration goes to the HwOptionWindow base's Initialize with the project name.
 */
using System.Windows;
using System.Windows.Controls;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNy4Plus.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNy4Plus.View
{
    public partial class HwOptionNy4PlusWindow : HwOptionWindow
    {
        public HwOptionNy4PlusWindow(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode, string projectName)
        {
            InitializeComponent();
            Initialize(new HwOptionNy4PlusViewModel(maskRom, config), config, projectName, "");
        }
    }
}
