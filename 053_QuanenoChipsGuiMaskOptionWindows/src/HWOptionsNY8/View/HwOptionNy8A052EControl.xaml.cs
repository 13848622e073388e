/*
 * Code-behind for a WPF user control whose only logic creates an HwOptionNy8A052EViewModel from
 * the mask ROM, config and the two engineer-mode flags and sets it as the DataContext, so the XAML
 * bindings resolve against it.
 */
using System.Windows.Controls;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Core;
using Quaneno.Chips.Gui.Microns;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    /// <summary>
    /// HwOptionNy8A052EControl.xaml 的互動邏輯
    /// </summary>
    public partial class HwOptionNy8A052EControl : UserControl
    {
        public HwOptionNy8A052EControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            InitializeComponent();
            HwOptionNy8A052EViewModel viewModel = new HwOptionNy8A052EViewModel( maskRom, config, isEngineerMode, isQuanenoEngineerMode);
            DataContext = viewModel;
        }
    }
}
