/*
 * Loads the XAML layout and binds it to a view model built from the mask ROM, config and mode
 * flags. It then overrides the margins of three named elements.
 */
using System.Windows;
using System.Windows.Controls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    /// <summary>
    /// Interaction logic for HwOptionNY8A056AControl.xaml
    /// </summary>
    public partial class HwOptionNy8A056AControl 
    {
        public HwOptionNy8A056AControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            InitializeComponent();
            DataContext = new ViewModel.HwOptionNy8A056AViewModel(maskRom, config,isEngineerMode, isQuanenoEngineerMode);

            // Thickness takes left, top, right and bottom. All three elements get 5 above and 1
            // below, and only the noise filter is indented 5 on the left.
            noiseFilter.Margin = new Thickness(5, 5, 0, 1);
            startupTime.Margin = new Thickness(0, 5, 0, 1); 
            irCurrent.Margin = new Thickness(0, 5, 0, 1); 
        }
    }
}
