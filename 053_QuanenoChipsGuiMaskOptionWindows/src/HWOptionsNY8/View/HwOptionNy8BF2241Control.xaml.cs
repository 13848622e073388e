/*
 * Code-behind for a WPF user control whose constructor loads the XAML and then attaches a view
 * model as the data context. The view model is built from the mask ROM, the configuration and the
 * engineer-mode and Quaneno engineer-mode flags. Every binding in the layout resolves against that
 * view model.
 */
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View.UserControls;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Core;
using System.Windows.Controls;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    public partial class HwOptionNy8BF2241Control : UserControl
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="View.HwOptionNy8BF2241Control"/> class.
        /// </summary>
        /// <param name="maskRom">Mask rom</param>
        /// <param name="config">Configuration of MaskOption</param>
        public HwOptionNy8BF2241Control(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            this.InitializeComponent();

            // Each control instance creates its own view model, so no option state is shared
            // between instances.
            var context = new HwOptionNy8F2241ViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode);
            this.DataContext = context;
        }

        #endregion Public Constructors
    }
}
