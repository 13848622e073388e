/*
 * Code-behind for a WPF user control that loads its XAML layout. It then creates a view model from
 * the given mask ROM, the configuration and both engineer-mode flags, and assigns it as the data
 * context. This means the layout's bindings read from and write to that view model.
 */
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View.UserControls;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Core;
using System.Windows.Controls;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    public partial class HwOptionNy8BF2481Control : UserControl
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="View.HwOptionNy8BF2481Control"/> class.
        /// </summary>
        /// <param name="maskRom">Mask rom</param>
        /// <param name="config">Configuration of MaskOption</param>
        public HwOptionNy8BF2481Control(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            this.InitializeComponent();

            // A new view model is made for each control instance, so state is never shared through
            // this constructor.
            var context = new HwOptionNy8F2481ViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode);
            this.DataContext = context;
        }

        #endregion Public Constructors
    }
}
