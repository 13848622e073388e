/*
 * Defines a WPF window that builds a view model from the mask ROM, config and engineer-mode flags
 * and passes it to the shared base window setup.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using Quaneno.Bin;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;
using Bitmap = System.Drawing.Bitmap;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    /// <summary>
    /// HwOptionNy8A053EWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HwOptionNy8A053EWindow : Common.HwOptionWindow
    {

        public HwOptionNy8A053EWindow(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false, string projectName = "")
        {
            this.InitializeComponent();
            // Runs after InitializeComponent so the XAML content is loaded first; the config goes
            // to both the view model and the base Initialize.
            Initialize(new HwOptionNy8A053EViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode), config, projectName, "");
        }
    }
}
