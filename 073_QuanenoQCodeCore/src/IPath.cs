/*
 * Declares a named, ordered list of path items that callers can add to, remove from and count.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Core
{
    public interface IPath
    {
        string Name { get; set; }
        void AddItem(IPathItem item);
        int ItemCount { get; }
        bool RemoveItem(IPathItem item);
        List<IPathItem> Items { get; }
    }
}
