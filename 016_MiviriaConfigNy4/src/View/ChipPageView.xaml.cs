/*
 * Code-behind for the chip list view: it keeps keyboard focus on the chip grid and scrolls each
 * newly selected row into view.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace Miviria.Config.Ny4.View
{
    public partial class ChipPageView : UserControl
    {
        public ChipPageView()
        {
            InitializeComponent();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // Focus goes back to the grid on every render, so keyboard input lands on the chip
            // list.
            chipDataGrid.Focus();
        }

        private void ChipDataGrid_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dg = sender as DataGrid;
            // Only the first added item is scrolled to; a change that only removes items does
            // nothing.
            if (dg != null && e.AddedItems.Count > 0)
            {
                dg.ScrollIntoView(e.AddedItems[0]);
            }
        }
    }
}
