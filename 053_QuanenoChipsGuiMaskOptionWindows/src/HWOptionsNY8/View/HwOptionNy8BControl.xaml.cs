/*
 * Code-behind for a WPF user control that loads its XAML and creates its own view model from the
 * mask ROM, the configuration and two engineer-mode flags. It sets that view model as the data
 * context that the bindings use. It then resets the margins of three named elements and sizes the
 * Schmitt column of the input voltage level view to its content.
 */
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View.UserControls;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Core;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    public partial class HwOptionNy8BControl : UserControl
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="View.HwOptionNy8BControl"/> class.
        /// </summary>
        /// <param name="maskRom">Mask rom</param>
        /// <param name="config">Configuration of MaskOption</param>
        public HwOptionNy8BControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            // Loading the XAML first creates the named elements that the later lines change.
            this.InitializeComponent();

            var context = new HwOptionNy8BViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode);
            this.DataContext = context;

            ChangeLayoutHeight();
            // GridLength.Auto replaces the column width set in the XAML, so the column fits its
            // content.
            this.InputVoltageLevelView.SchmittColumnDef.Width = GridLength.Auto;
        }

        #endregion Public Constructors
        private void ChangeLayoutHeight()
        {
            // Thickness takes left, top, right, bottom. Only the noise filter is given a left
            // offset of 5.
            this.noiseFilter.Margin = new Thickness(5, 5, 0, 1);
            this.startupTime.Margin = new Thickness(0, 5, 0, 1);
            this.irCurrent.Margin = new Thickness(0, 5, 0, 1);
        }
    }
}
