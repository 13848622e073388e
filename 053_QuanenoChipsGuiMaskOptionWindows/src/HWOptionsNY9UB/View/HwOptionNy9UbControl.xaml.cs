/*
 * Hosts the NY9UB hardware option panel and fits its grid to the selected mask ROM. The
 * constructor loads the markup, binds a new view model built from the ROM and config, and only
 * then rearranges the child views. ChangeLayout picks one of three arrangements by the ROM's Id.
 * Two specific ids hide most option views and move the low-voltage views. Every other id keeps the
 * transmit option and system clock views visible.
 */
using System.Windows;
using System.Windows.Controls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.ViewModel;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.View;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.View.UserControls;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.View
{
    public partial class HwOptionNy9UbControl : UserControl
    {
        public HwOptionNy9UbControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config,
            bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            InitializeComponent();

            HwOptionNy9UbViewModel viewModel = new HwOptionNy9UbViewModel(maskRom, config);

            DataContext = viewModel;

            // This runs after InitializeComponent because the named views it moves are created
            // there; calling it earlier would find those fields still null.
            ChangeLayout(maskRom);
        }
        #region Methods

        private void ChangeLayout(IMicronMaskRom maskRom)
        {
            switch (maskRom.Id)
            {
                case MaskRomId.Quaneno_37633:
                    // Grid cells are set before visibility, so the collapsed views keep these
                    // positions and would show up in these cells if later made visible.
                    Grid.SetColumnSpan(TxSlewRateView, 2);
                    Grid.SetColumnSpan(KeyScanFreqView, 4);
                    Grid.SetColumn(LvdView, 3);
                    Grid.SetColumn(LvrView, 2);
                    Grid.SetRow(LvdView, 0);
                    Grid.SetRow(LvrView, 1);

                    LvrView.Margin = new Thickness(0, 0, 5, 0);

                    // For this ROM, every view this method touches except KeyScanFreqView is
                    // collapsed, so the key scan view is left spanning four columns.
                    LvrView.Visibility = Visibility.Collapsed;
                    LvdView.Visibility = Visibility.Collapsed;
                    TxOptionView.Visibility = Visibility.Collapsed;
                    SystemClockView.Visibility = Visibility.Collapsed;
                    RxOptionView.Visibility = Visibility.Collapsed;
                    RxDataDumpView.Visibility = Visibility.Collapsed;
                    TxSlewRateView.Visibility = Visibility.Collapsed;
                    TxToPD0View.Visibility = Visibility.Collapsed;
                    break;
                case MaskRomId.Quaneno_37634:
                    Grid.SetColumnSpan(TxSlewRateView, 2);
                    // This matches the previous case except that the key scan view spans only two
                    // columns and TxToPD0View stays visible.
                    Grid.SetColumnSpan(KeyScanFreqView, 2);
                    Grid.SetColumn(LvdView, 3);
                    Grid.SetColumn(LvrView, 2);
                    Grid.SetRow(LvdView, 0);
                    Grid.SetRow(LvrView, 1);

                    LvrView.Margin = new Thickness(0, 0, 5, 0);

                    LvrView.Visibility = Visibility.Collapsed;
                    LvdView.Visibility = Visibility.Collapsed;
                    TxOptionView.Visibility = Visibility.Collapsed;
                    SystemClockView.Visibility = Visibility.Collapsed;
                    RxOptionView.Visibility = Visibility.Collapsed;
                    RxDataDumpView.Visibility = Visibility.Collapsed;
                    TxSlewRateView.Visibility = Visibility.Collapsed;
                    TxToPD0View.Visibility = Visibility.Visible;
                    break;
                default:
                    // The default arrangement widens RxOptionView instead of TxSlewRateView and
                    // leaves LvdView's position and visibility as the markup set them.
                    Grid.SetColumnSpan(RxOptionView, 2);
                    Grid.SetColumnSpan(KeyScanFreqView, 2);
                    Grid.SetColumn(LvrView, 2);
                    Grid.SetRow(LvrView, 1);

                    // A zero margin clears the right margin; the two ROM-specific cases set a
                    // five-unit gap on the right instead.
                    LvrView.Margin = new Thickness(0, 0, 0, 0);

                    TxOptionView.Visibility = Visibility.Visible;
                    SystemClockView.Visibility = Visibility.Visible;
                    RxDataDumpView.Visibility = Visibility.Collapsed;
                    TxSlewRateView.Visibility = Visibility.Collapsed;
                    TxToPD0View.Visibility = Visibility.Collapsed;
                    break;
            }
        }


        #endregion
    }
}
