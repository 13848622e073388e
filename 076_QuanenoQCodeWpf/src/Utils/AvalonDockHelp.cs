/*
 * Scans every layout descendant of type T under the manager and returns the first whose ContentId
 * equals id, or null when none match.
 */
using System.Linq;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Layout;

namespace Quaneno.QCode.Wpf.Utils
{
    class AvalonDockHelp
    {
        public static T FindDockContent<T>(DockingManager manager, string id)
            where T : LayoutContent
        {
            var list = from i in manager.Layout.Descendents().OfType<T>()
                       where i.ContentId == id
                       select i;

            return list.FirstOrDefault();
        }
    }
}
