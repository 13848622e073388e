/*
 * Code-behind for a WPF user control. The constructor loads the XAML, then builds a view model
 * from the mask ROM, the configuration and the two engineer-mode flags. That view model is set as
 * the data context, which the layout's bindings use.
 */
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View.UserControls;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Core;
using System.Windows.Controls;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    public partial class HwOptionNy8BM62DControl : UserControl
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="View.HwOptionNy8BM62DControl"/> class.
        /// </summary>
        /// <param name="maskRom">Mask rom</param>
        /// <param name="config">Configuration of MaskOption</param>
        public HwOptionNy8BM62DControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            this.InitializeComponent();

            // The data context is assigned after InitializeComponent, once the elements whose
            // bindings depend on it exist.
            var context = new HwOptionNy8BM62DViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode);
            this.DataContext = context;
        }

        #endregion Public Constructors
    }
}
