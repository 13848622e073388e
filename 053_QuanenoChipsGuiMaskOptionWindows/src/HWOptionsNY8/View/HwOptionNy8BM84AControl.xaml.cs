/*
 * Code-behind for a WPF user control that loads its XAML, builds a view model from the mask ROM,
 * the configuration and two engineer-mode flags, and sets it as the data context. It then reads
 * the mask ROM's EEPROM size to choose how many grid columns the input voltage level view spans.
 */
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View.UserControls;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Core;
using System.Windows.Controls;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    public partial class HwOptionNy8BM84AControl : UserControl
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="View.HwOptionNy8BM84AControl"/> class.
        /// </summary>
        /// <param name="maskRom">Mask rom</param>
        /// <param name="config">Configuration of MaskOption</param>
        public HwOptionNy8BM84AControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            this.InitializeComponent();

            var context = new HwOptionNy8BM84AViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode);
            this.DataContext = context;

            // A nonzero EEPROMSizeInByte (for example 256) gives a span of 2, and a size of 0
            // gives a span of 3. Setting the attached Grid.ColumnSpan property in code overrides
            // any span given in the XAML.
            if (maskRom.EEPROMSizeInByte != 0)
            {
                this.InputVoltageLevelView.SetValue(Grid.ColumnSpanProperty, 2);
            }
            else
            {
                this.InputVoltageLevelView.SetValue(Grid.ColumnSpanProperty, 3);
            }
        }

        #endregion Public Constructors
    }
}
