/*
 * Fills a drive's node in a file tree with the entries at the drive root, directories before
 * files, taken from GetDirectoryItem and GetFileItem on the root directory name. RefreshChildren
 * rebuilds the list from scratch. UpdateChildren reconciles the existing list in place by
 * FullPathName, so nodes that are still present keep their identity. Neither adds anything when
 * the drive is not ready.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Quaneno.Mp3Like.Core.Enums;

namespace Mp3Like.Model.FileExplorerModel
{
  public class DriveItem : AbstractFileTreeItem
  {
    public DriveItem(string fullPathName) : base(fullPathName)
    {
    }

    public override void RefreshChildren()
    {
      // Clearing happens before the readiness check, so a drive that is not ready ends up with no
      // children.
      if (Children == null)
      {
        Children = new ObservableCollection<AbstractFileTreeItem>();
      }
      else
      {
        Children.Clear();
      }
      if (!(Children is ObservableCollection<AbstractFileTreeItem> children))
      {
        return;
      }

      var driveInfo = new DriveInfo(FullPathName);
      if (!driveInfo.IsReady)
      {
        return;
      }

      var directoriesItem = GetDirectoryItem(driveInfo.RootDirectory.Name);

      var fileItem = GetFileItem(driveInfo.RootDirectory.Name);
      if (directoriesItem != null)
      {
        foreach (var directoryItem in directoriesItem)
        {
          children.Add(directoryItem);
        }
      }
      if (fileItem != null)
      {
        foreach (var file in fileItem)
        {
          children.Add(file);
        }
      }
    }

    public override void UpdateChildren()
    {
      // A null Children fails this test, so UpdateChildren never creates the collection and leaves
      // it null.
      if (!(Children is ObservableCollection<AbstractFileTreeItem> children))
      {
        return;
      }

      var driveInfo = new DriveInfo(FullPathName);
      if (!driveInfo.IsReady)
      {
        return;
      }

      var directoryItem = GetDirectoryItem(driveInfo.RootDirectory.Name);

      var fileItem = GetFileItem(driveInfo.RootDirectory.Name);
      // Example: children [dir A, dir B, file x] and a root holding dirs A, C and files x, y give:
      // C added, B removed, y added, leaving [A, x, C, y], so new entries are appended at the end
      // rather than placed by kind.
      if (directoryItem != null)
      {
        foreach (var item in directoryItem)
        {
          var exist = children.Any(child => child is DirectoryItem && child.FullPathName == item.FullPathName);
          if (!exist)
          {
            children.Add(item);
          }
        }
        // A snapshot is iterated because removing from the collection while enumerating it would
        // throw.
        var childrens = children.ToList();
        foreach (var childItem in childrens)
        {
          if (childItem is DirectoryItem)
          {
            var exist = directoryItem.Any(item => item.FullPathName == childItem.FullPathName);
            if (!exist)
            {
              children.Remove(childItem);
            }
          }
        }
      }
      if (fileItem != null)
      {
        foreach (var item in fileItem)
        {
          var exist = children.Any(child => child is FileItem && child.FullPathName == item.FullPathName);
          if (!exist)
          {
            children.Add(item);
          }
        }
        var childrens = children.ToList();
        foreach (var childItem in childrens)
        {
          if (childItem is FileItem)
          {
            var exist = fileItem.Any(item => item.FullPathName == childItem.FullPathName);
            if (!exist)
            {
              children.Remove(childItem);
            }
          }
        }
      }
    }
  }
}
