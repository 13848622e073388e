/*
 * Finds a docked pane or document by its content ID. It walks every element in the docking
 * manager's layout tree and returns the first one of the requested type whose ID matches.
 */
using System.Linq;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Layout;

namespace Quaneno.QFan.Wpf.Util
{
    class AvalonDockHelp
    {
        /// <summary>
        /// 查找布局模块
        /// </summary>
        /// <typeparam name="T">模块类型</typeparam>
        /// <param name="manager">布局管理器</param>
        /// <param name="id">模块ID</param>
        /// <returns>查找到的模块</returns>
        public static T FindDockContent<T>(DockingManager manager, string id) where T : LayoutContent
        {
            foreach (var item in manager.Layout.Descendents().OfType<T>())
            {
                // The comparison is ordinal and case-sensitive. When nothing matches, the loop
                // ends and the method falls through to null.
                if (item.ContentId == id)
                {
                    return item;
                }
            }
            return null;
        }
    }
}
