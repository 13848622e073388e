/*
 * Builds the NY8 A053BD option window. After loading the XAML it gives a
 * HwOptionNy8A053BDViewModel to the inherited Initialize with the config and project name, then
 * sets margins and auto-sizes two columns. Unlike the BCD and F windows, it leaves the oscillator
 * options enabled.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    /// <summary>
    /// HwOptionNy8A053BDWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HwOptionNy8A053BDWindow : HwOptionWindow
    {
        public HwOptionNy8A053BDWindow(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false, string projectName = "")
        {
            InitializeComponent();
            Initialize(
                new HwOptionNy8A053BDViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode),
                config,
                projectName);
            this.ChangeLayoutHeight();
            // The column widths are set in the constructor rather than in ChangeLayoutHeight,
            // which only changes margins; Auto sizes each column to its content.
            this.ChangableColumnDef.Width = GridLength.Auto;
            this.InputVoltageLevelView.SchmittColumnDef.Width = GridLength.Auto;
        }

        private void ChangeLayoutHeight()
        {
            noiseFilter.Margin = new Thickness(5, 5, 0, 1);
            startupTime.Margin = new Thickness(0, 5, 0, 1);
            irCurrent.Margin = new Thickness(0, 5, 0, 1);
        }
    }
}
