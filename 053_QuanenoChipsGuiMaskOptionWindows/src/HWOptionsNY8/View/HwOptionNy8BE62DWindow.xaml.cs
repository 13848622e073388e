/*
 * Opens the BE62D options as a standalone window built on HwOptionWindow. It passes a new view
 * model, the config and the project name to the base Initialize, then applies the same margin
 * changes as the embedded control.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    /// <summary>
    /// Interaction logic for HwOptionNy8BE62DWindow.xaml
    /// </summary>
    public partial class HwOptionNy8BE62DWindow : HwOptionWindow
    {
        public HwOptionNy8BE62DWindow(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false, string projectName = "")
        {
            InitializeComponent();
            Initialize(new HwOptionNy8BE62DViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode), config, projectName);
            ChangeLayoutHeight();
        }

        private void ChangeLayoutHeight()
        {
            // Thickness takes left, top, right, bottom, so the noise filter gets 5 on the left and
            // top, 0 on the right and 1 below.
            this.noiseFilter.Margin = new Thickness(5d, 5d, 0d, 1d);
            this.startupTime.Margin = new Thickness(0d, 5d, 0d, 1d);
        }
    }
}
