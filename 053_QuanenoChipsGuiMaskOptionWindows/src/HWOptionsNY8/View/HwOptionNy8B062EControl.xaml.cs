/*
 * Sets up the NY8 hardware-option user control for a given mask ROM. It creates a fresh view model
 * as the DataContext for the XAML bindings. It then adjusts the grid layout and disables some
 * oscillator choices, based only on the mask ROM id. Ids not named in any list keep the default
 * layout, except that the Pwm5 and Ir columns size to their content.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.View;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    /// <summary>
    /// HwOptionNy8B062EControl.xaml 的互動邏輯
    /// </summary>
    public partial class HwOptionNy8B062EControl : UserControl
    {
        public HwOptionNy8B062EControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            InitializeComponent();

            // Each control builds its own view model from the same arguments the window version
            // takes, so no view-model state is shared between the two.
            var viewModel = new HwOptionNy8B062EViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode);
            DataContext = viewModel;
            
            InputVoltageLevelView.SchmittColumnDef.Width = GridLength.Auto;

            var negVddMaskRomIds = new[]
            {
                MaskRomId.Ny8B062E,
                MaskRomId.Ny8B052E
            };

            var onlyFourBitMaskRomIds = new[]
            {
                MaskRomId.Ny8B058D
            };

            // Ny8B062E and Ny8B052E make InputVoltageLevelView span two columns. Ny8B058D moves
            // IrView to column 2 and widens InputVoltageLevelView to three. Any other id, such as
            // Ny8B056D, sizes the Pwm5 and Ir columns to content instead.
            if (negVddMaskRomIds.Any(body => body == maskRom.Id))
            {
                Grid.SetColumnSpan(InputVoltageLevelView, 2);
            }
            else if (onlyFourBitMaskRomIds.Any(body => body == maskRom.Id))
            {
                Grid.SetColumn(IrView, 2);
                Grid.SetColumnSpan(InputVoltageLevelView, 3);
            }
            else
            {
                Pwm5ColumnDef.Width = GridLength.Auto;
                IrColumnDef.Width = GridLength.Auto;
            }

            var onlyEightTimes = new[]
            {
                MaskRomId.Ny8B058D,
                MaskRomId.Ny8B056D
            };

            // Ny8B058D is in this list and also in the four-bit list, so it gets both the column
            // rearrangement and the disabled HXT, XT and LXT choices.
            if (onlyEightTimes.Any(body => body == maskRom.Id))
            {
                OscFrequencyView.HighOscHxt.IsEnabled = false;
                OscFrequencyView.HighOscXt.IsEnabled = false;
                OscFrequencyView.LowOscLxt.IsEnabled = false;
            }
        }
    }
}
