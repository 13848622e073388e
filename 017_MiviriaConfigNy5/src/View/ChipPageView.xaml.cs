using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Miviria.Config.Ny5.View
{
    /// <summary>
    /// Interaction logic for ChipPageView.xaml
    /// </summary>
    public partial class ChipPageView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChipPageView"/> class.
        /// </summary>
        public ChipPageView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// When overridden in a derived class, participates in rendering operations that are directed by the layout
        /// system. The rendering instructions for this element are not used directly when this method is invoked, and
        /// are instead preserved for later asynchronous use by layout and drawing.
        /// </summary>
        /// <param name="drawingContext">
        /// The drawing instructions for a specific element. This context is provided to the layout system.
        /// </param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            this.chipDataGrid.Focus();
        }

        private void ChipDataGrid_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dg = sender as DataGrid;

            if (dg != null)
            {
                // Only the first newly selected row is scrolled to; a cleared selection leaves the
                // scroll position alone.
                if (e.AddedItems.Count > 0)
                {
                    dg.ScrollIntoView(e.AddedItems[0]);
                } 
            }
        }
    }
}
