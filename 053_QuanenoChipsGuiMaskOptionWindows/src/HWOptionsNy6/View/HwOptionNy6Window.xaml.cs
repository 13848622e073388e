/*
 * Hosts the same NY6 option view model in a window, passing it with the config and project name to
 * the base HwOptionWindow's Initialize.
 */
using System.Windows;
using System.Windows.Controls;

using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNy6.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNy6.View
{
    /// <summary>
    ///     在Quaneno.Gui中使用
    ///     低電壓前設定、VDD Offset設定的視窗
    /// </summary>
    public partial class HwOptionNy6Window : HwOptionWindow
    {
        public HwOptionNy6Window(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode, string projectName)
        {
            // InitializeComponent runs first because it loads the XAML that creates the named
            // views used by the Grid calls below.
            InitializeComponent();
            Initialize(new HwOptionNy6ViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode), config,
                       projectName, "");

            // Same Fp5268Disp-only layout as the embeddable control: the three views go side by
            // side in columns 0 to 2.
            if (maskRom.Id == MaskRomId.Fp5268Disp)
            {
                Grid.SetColumn(VddView, 0);
                Grid.SetColumn(PHResistorView, 1);
                Grid.SetRow(PwmCurrentView, 0);
                Grid.SetColumn(PwmCurrentView, 2);
            }
        }
    }
}
