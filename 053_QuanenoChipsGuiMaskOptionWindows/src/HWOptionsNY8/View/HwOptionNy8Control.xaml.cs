/*
 * Adds code-behind helpers to the shared NY8 option panel. One helper disables three oscillator
 * choices, and another forwards an engineer-mode switch to the bound view model. Private routines
 * change margins or rearrange grid columns for particular chip layouts.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    /// <summary>
    /// Interaction logic for HwOptionNy8Control.xaml
    /// </summary>
    public partial class HwOptionNy8Control
    {

        public void ForceInternalRcOnly()
        {
            // Only IsEnabled is set, so these options stay visible and keep whatever value they
            // already hold.
            this.OscFrequencyView.HighOscHxt.IsEnabled = false;
            this.OscFrequencyView.HighOscXt.IsEnabled = false;
            this.OscFrequencyView.LowOscLxt.IsEnabled = false;
        }

        public void SwitchEngineerMode(bool isOpen)
        {
            // If the DataContext is null or of another type, the call returns without changing
            // anything and raises no error.
            if (!(this.DataContext is HwOptionNy8ViewModel viewModel))
            {
                return;
            }
            viewModel.IsEngineerMode = isOpen;
        }

        /// <summary>
        /// Sets every margin to zero except 5 on the left of the noise filter, which is tighter
        /// than ChangeLayoutHeight.
        /// </summary>
        private void ChangeLayoutHeight51A53A()
        {
            this.noiseFilter.Margin = new Thickness(5d, 0d, 0d, 0d);
            this.startupTime.Margin = new Thickness(0d);
            this.irCurrent.Margin = new Thickness(0d);
            this.TriggerLevelView.Margin = new Thickness(0d);
        }

        private void ChangeLayoutHeight()
        {
            this.noiseFilter.Margin = new Thickness(5d, 5d, 0d, 1d);
            this.startupTime.Margin = new Thickness(0d, 5d, 0d, 1d);
            this.irCurrent.Margin = new Thickness(0d, 5d, 0d, 1d);
        }

        private void ChangeLayoutNY8B071A()
        {
            this.Timer16BitModeView.Visibility = Visibility.Collapsed;
            // With the 16-bit timer view collapsed, the input voltage view is placed at column 1
            // and spans columns 1 and 2.
            Grid.SetColumn(this.InputVoltageLevelView, 1);
            Grid.SetColumnSpan(this.InputVoltageLevelView, 2);
        }

        private void ChangeLayoutNY8A054A()
        {
            this.Timer16BitModeView.Visibility = Visibility.Collapsed;
            // Here the startup clock goes to column 3, and the two voltage views each span two
            // columns, from column 0 and from column 2.
            Grid.SetColumn(this.StartupClockView, 3);
            Grid.SetColumn(this.InputVoltageLevelView, 0);
            Grid.SetColumnSpan(this.InputVoltageLevelView, 2);
            Grid.SetColumn(this.PBInputVoltageLevelView, 2);
            Grid.SetColumnSpan(this.PBInputVoltageLevelView, 2);
        }
    }
}
