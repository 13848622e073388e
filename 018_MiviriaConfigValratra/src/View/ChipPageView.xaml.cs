/*
 * Code-behind for the chip list page. Each render moves keyboard focus to the chip grid, and a
 * newly selected row is scrolled into view.
 */
using System.Windows.Controls;

namespace Miviria.Config.Valratra.View
{
	public partial class ChipPageView : UserControl
	{
		public ChipPageView()
		{
			this.InitializeComponent();
		}

		protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);
			chipDataGrid.Focus();
		}

		private void ChipDataGrid_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var dataGrid = sender as DataGrid;
			if (dataGrid != null && e.AddedItems.Count > 0)
				dataGrid.ScrollIntoView(e.AddedItems[0]);
		}
	}
}
