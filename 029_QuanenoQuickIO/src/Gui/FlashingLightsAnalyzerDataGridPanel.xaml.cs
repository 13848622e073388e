/*
 * Code-behind for a data-grid panel whose only addition to AbstractDataGrid is a bindable
 * SelectChangeCommand, which stays null until it is bound or set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Gui
{
    public partial class FlashingLightsAnalyzerDataGridPanel : AbstractDataGrid
    {
        #region SelectChange
        public static DependencyProperty SelectChangeCommandProperty = DependencyProperty.Register("SelectChangeCommand", typeof(ICommand), typeof(FlashingLightsAnalyzerDataGridPanel), new PropertyMetadata(null));
        public ICommand SelectChangeCommand
        {
            get { return (ICommand)GetValue(SelectChangeCommandProperty); }
            set { SetValue(SelectChangeCommandProperty, value); }
        }
        #endregion SelectChange

        public FlashingLightsAnalyzerDataGridPanel()
        {
            InitializeComponent();
        }
    }
}
