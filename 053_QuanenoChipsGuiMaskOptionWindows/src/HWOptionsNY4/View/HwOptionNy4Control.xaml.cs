/*
 * Sets up the NY4 hardware option control by giving it a view model built from the mask ROM and
 * window config, then showing exactly one of the two IR frequency views.
 */
using System.Windows;
using System.Windows.Controls;
using Quaneno.Core;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY4.ViewModel;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY4.View
{
    /// <summary>
    /// HwOptionNy4Control.xaml 的交互逻辑
    /// </summary>
    public partial class HwOptionNy4Control
    {
        public HwOptionNy4Control(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            InitializeComponent();

            var viewModel = new HwOptionNy4ViewModel(maskRom, config);
            DataContext = viewModel;

            // NY4P chips use the special frequency view, matching Load and Save, which read
            // IrFrequencySpVm only for that series.
            if (maskRom.Series == ChipSeries.NY4P)
            {
                IrFreqView.Visibility = Visibility.Collapsed;
                IrFreqSpView.Visibility = Visibility.Visible;
            }
            else
            {
                IrFreqView.Visibility = Visibility.Visible;
                IrFreqSpView.Visibility = Visibility.Collapsed;
            }
        }
    }
}
