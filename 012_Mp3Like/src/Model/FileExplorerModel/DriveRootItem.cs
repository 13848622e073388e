/*
 * Top node whose children are the desktop followed by the ready drives, as built by GetDriveItem.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace Mp3Like.Model.FileExplorerModel
{
    /// <summary>
    /// Drive root item data structure
    /// </summary>
    public class DriveRootItem : AbstractFileTreeItem
    {
        public DriveRootItem(string fullPathName) : base(fullPathName)
        {
        }

        public override void RefreshChildren()
        {
            if (Children == null)
            {
                Children = new ObservableCollection<AbstractFileTreeItem>();
            }
            else
            {
                Children.Clear();
            }
            var driveitems = GetDriveItem();
            // On failure the children stay cleared.
            if (driveitems == null) return;
            foreach (var drive in driveitems)
            {
                Children.Add(drive);
            }

            // Raised after filling, in addition to the collection's own change events.
            RaisePropertyChanged(ChildrenProperty);
        }

        public override void UpdateChildren()
        {
            var driveitems = GetDriveItem();
            // A failed lookup leaves the current children as they are.
            if (driveitems == null) return;
            var children = Children as ObservableCollection<AbstractFileTreeItem>;
            if (children == null) return;
            foreach (var item in driveitems)
            {
                // Matched by path only; new drives are appended and removed ones are dropped.
                if (!children.Any(child => child.FullPathName == item.FullPathName))
                    Children.Add(item);
            }
            //移除
            foreach (var child in children.ToList())
            {
                if (!driveitems.Any(item => item.FullPathName == child.FullPathName))
                    Children.Remove(child);
            }
        }
    }
}
