/*
 * Code-behind for a WPF hardware-option window. Its helpers reshape the layout declared in XAML by
 * disabling selectors, changing margins, collapsing a view and moving views between Grid columns.
 * One helper passes an engineer-mode flag on to the bound view model.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    /// Interaction logic for HwOptionNy8Window.xaml
    public partial class HwOptionNy8Window : HwOptionWindow
    {
        /// <summary>
        /// Disables three oscillator selectors inside OscFrequencyView, leaving them visible but
        /// not clickable.
        /// </summary>
        public void ForceInternalRcOnly()
        {
            this.OscFrequencyView.HighOscHxt.IsEnabled = false;
            this.OscFrequencyView.HighOscXt.IsEnabled = false;
            this.OscFrequencyView.LowOscLxt.IsEnabled = false;
        }

        public void SwitchEngineerMode(bool isOpen)
        {
            // The as-cast yields null when DataContext is unset or holds another type, and the
            // method then returns without changing anything.
            var viewModel = this.DataContext as HwOptionNy8ViewModel;
            if (viewModel == null) return;
            viewModel.IsEngineerMode = isOpen;
        }

        /// <summary>
        /// Clears every margin except noiseFilter's left margin of 5, which makes these groups sit
        /// tighter than in ChangeLayoutHeight.
        /// </summary>
        private void ChangeLayoutHeight51A53A()
        {
            this.noiseFilter.Margin = new Thickness(5,0,0,0);
            this.startupTime.Margin = new Thickness(0);
            this.irCurrent.Margin = new Thickness(0);
            this.TriggerLevelView.Margin = new Thickness(0);
        }
        
        private void ChangeLayoutHeight()
        {
            this.noiseFilter.Margin = new Thickness(5, 5, 0, 1);
            this.startupTime.Margin = new Thickness(0, 5, 0, 1);
            this.irCurrent.Margin = new Thickness(0, 5, 0, 1);
        }
        
        /// <summary>
        /// Collapsing Timer16BitModeView frees its space, so InputVoltageLevelView moves into
        /// columns 1 and 2.
        /// </summary>
        private void ChangeLayoutNY8B071A()
        {
            this.Timer16BitModeView.Visibility = Visibility.Collapsed;
            Grid.SetColumn(this.InputVoltageLevelView, 1);
            Grid.SetColumnSpan(this.InputVoltageLevelView, 2);
        }
        
        /// <summary>
        /// After the timer view is collapsed, StartupClockView moves to column 3,
        /// InputVoltageLevelView spans columns 0 and 1, and PBInputVoltageLevelView spans columns 2
        /// and 3.
        /// </summary>
        private void ChangeLayoutNY8A054A()
        {
            this.Timer16BitModeView.Visibility = Visibility.Collapsed;
            Grid.SetColumn(this.StartupClockView, 3);
            Grid.SetColumn(this.InputVoltageLevelView, 0);
            Grid.SetColumnSpan(this.InputVoltageLevelView, 2);
            Grid.SetColumn(this.PBInputVoltageLevelView, 2);
            Grid.SetColumnSpan(this.PBInputVoltageLevelView, 2);
        }
    }
}
