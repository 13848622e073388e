/*
 * Shows the TM64A option panel as an embeddable control: after the XAML loads, an
 * HwOptionNy8TE64AViewModel built from the mask ROM, config and both engineer flags becomes the
 * binding source, and no margin adjustment follows.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    /// <summary>
    /// Interaction logic for HwOptionNy8TM64AControl.xaml
    /// </summary>
    public partial class HwOptionNy8TM64AControl
    {

        public HwOptionNy8TM64AControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            this.InitializeComponent();
            var viewModel = new HwOptionNy8TE64AViewModel(
                 maskRom,
                 config,
                 isEngineerMode,
                 isQuanenoEngineerMode);
            this.DataContext = viewModel;
        }
    }
}
