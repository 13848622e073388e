/*
 * Loads the XAML layout and binds it to a view model built from the mask ROM, the window config
 * and two mode flags.
 */
using System.Windows.Controls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    public partial class HwOptionNy8A053EControl 
    {
        public HwOptionNy8A053EControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            InitializeComponent();
            // Bindings declared in the XAML resolve against this view model.
            DataContext = new ViewModel.HwOptionNy8A053EViewModel(maskRom,config,isEngineerMode, isQuanenoEngineerMode);           
        }
    }
}
