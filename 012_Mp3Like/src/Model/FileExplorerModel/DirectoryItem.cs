/*
 * Folder node that loads its subfolders and supported files from disk. RefreshChildren replaces
 * the collection's contents with fresh nodes, folders first and then files. UpdateChildren brings
 * the existing collection in line with the disk and keeps nodes that still exist, so their
 * expanded state survives.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace Mp3Like.Model.FileExplorerModel
{
    /// <summary>
    /// This is the data structure for Directory item
    /// </summary>
    public class DirectoryItem : AbstractFileTreeItem
    {
        public DirectoryItem(string fullPathName) : base(fullPathName)
        {
        }

        /// <summary>
        /// Refresh the children of the directory, get all child directory and file
        /// </summary>
        public override void RefreshChildren()
        {

            if (Children == null)
            {
                // create the children collection
                Children = new ObservableCollection<AbstractFileTreeItem>();
            }
            else
            {
                // Clearing also removes the placeholder added when this node was built.
                Children.Clear();
            }

            var directoryItems = GetDirectoryItem(FullPathName);
            var fileItems = GetFileItem(FullPathName);
            // A null result, from a missing or unreadable folder, adds nothing of that kind.
            if (directoryItems != null)
            {
                foreach (var item in directoryItems)
                    Children.Add(item);
            }
            if (fileItems != null)
            {
                foreach (var item in fileItems)
                    Children.Add(item);
            }
        }

        /// <summary>
        /// Update children, only remove or add not edit
        /// </summary>
        public override void UpdateChildren()
        {
            var children = Children as ObservableCollection<AbstractFileTreeItem>;
            // Does nothing when Children is null, for example after DeleteChildren.
            if (children == null) return;
            var directoryItems = GetDirectoryItem(FullPathName);
            var fileItems = GetFileItem(FullPathName);
            if (directoryItems != null)
            {
                foreach (var item in directoryItems)
                {
                    // Nodes are matched by type and path; new nodes go to the end, so the order
                    // can differ from that of a refresh.
                    if (!children.Any(child => child is DirectoryItem && child.FullPathName == item.FullPathName))
                        Children.Add(item);

                }
                //移除
                foreach (var child in children.ToList())
                {
                    // Iterates a ToList copy, since removing from the live collection while
                    // enumerating it would throw; the empty-path placeholder is removed here as
                    // well.
                    if (child is DirectoryItem && !directoryItems.Any(item => item.FullPathName == child.FullPathName))
                        Children.Remove(child);
                }
            }
            // When a lookup returns null, existing children of that kind are left untouched.
            if (fileItems != null)
            {
                foreach (var item in fileItems)
                {
                    if (!children.Any(child => child is FileItem && child.FullPathName == item.FullPathName))
                        Children.Add(item);

                }
                //移除
                foreach (var child in children.ToList())
                {
                    if (child is FileItem && !fileItems.Any(item => item.FullPathName == child.FullPathName))
                        Children.Remove(child);
                }
            }
        }
    }
}
