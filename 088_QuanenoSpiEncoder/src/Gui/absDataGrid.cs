using System.Windows;
using System.Windows.Controls;

namespace Quaneno.SpiEncoder.Gui
{
    /// <summary>
    /// Base of the section grids (voice, MIDI, action, user-defined, LED strip and voice
    /// recognition sections).
    /// </summary>
    public abstract class absDataGrid : DataGrid
    {
        /// <summary>
        /// The window's view model, the grid's data context.
        /// </summary>
        protected ViewModel ViewModel => DataContext as ViewModel;
    }

    /// <summary>
    /// Base of the step table: it keeps the step under the pointer while something is dragged
    /// over the table, the step a drop inserts in front of.
    /// </summary>
    public class SentenceDataGrid : DataGrid
    {
        /// <summary>
        /// The item of the row last dragged over, or null when the pointer was over no row.
        /// </summary>
        public object DragSelectItem { get; private set; }

        protected override void OnPreviewDragOver(DragEventArgs e)
        {
            DragSelectItem = (e.OriginalSource as DependencyObject) is { } source ? ItemsControl.ContainerFromElement(this, source) is DataGridRow row ? row.Item : null : null;
            base.OnPreviewDragOver(e);
        }
    }
}
