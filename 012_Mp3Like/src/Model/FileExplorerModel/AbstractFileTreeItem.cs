/*
 * Base node for a lazily loaded file browser that lists folders and .wav/.mp3 files. Each node
 * stores a full path, display name, icon, child collection and several UI flags, and raises change
 * notifications for bindings. The builders give folders that have content a placeholder
 * DirectoryItem with an empty path, so the tree shows an expander. Setting IsExpanded to true then
 * calls RefreshChildren, which subclasses implement by replacing the children with real nodes from
 * GetDriveItem, GetDirectoryItem and GetFileItem. The builders catch every exception and return
 * null, which the subclasses treat as nothing to add.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using Mp3Like.Utils;

namespace Mp3Like.Model.FileExplorerModel
{
    public abstract class AbstractFileTreeItem : ObservableObject, ITreeItem
    {
        #region Properties
        /// <summary>
        /// Names passed to RaisePropertyChanged; FilePathProperty and NameProperty hold the names
        /// FullPathName and DisplayName, which are the names bindings listen for.
        /// </summary>
        public const string ChildrenProperty = "Children";
        public const string FilePathProperty = "FullPathName";
        public const string NameProperty = "DisplayName";
        public const string IconProperty = "Icon";
        public const string IsExpandedProperty = "IsExpanded";

        /// <summary>
        /// Stays null until Children is set or a subclass refresh creates it; DeleteChildren sets
        /// it back to null.
        /// </summary>
        private ObservableCollection<AbstractFileTreeItem> _children;
        private string _fullPathName;
        private string _disPlayName;
        private BitmapSource _icon;
        private bool _isExpanded;
        private bool _isSelected;
        private bool _isEditable;
        private bool _isEditing;
        private string _remarks;

        /// <summary>
        /// Children of nodes
        /// </summary>
        public virtual IList Children
        {
            get
            {
                return _children;
            }
            set
            {
                // Only an ObservableCollection<AbstractFileTreeItem> is kept; any other IList,
                // such as a List<T>, is stored as null, yet the notification is still raised.
                _children = value as ObservableCollection<AbstractFileTreeItem>;
                RaisePropertyChanged(ChildrenProperty);
            }
        }

        /// <summary>
        /// Full path name for TreeItem
        /// </summary>
        public virtual string FullPathName
        {
            get
            {
                return _fullPathName;
            }
            // Set only by the constructor, so the path does not change after construction.
            private set
            {
                if (_fullPathName == value)
                    return;
                _fullPathName = value;
                RaisePropertyChanged(FilePathProperty);
            }
        }

        /// <summary>
        /// Icons for TreeView
        /// </summary>
        public virtual BitmapSource Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                // Icon and DisplayName notify on every set, even when the value is unchanged.
                _icon = value;
                RaisePropertyChanged(IconProperty);
            }
        }

        /// <summary>
        /// DisplayName for TreeItem
        /// </summary>
        public virtual string DisplayName
        {
            get
            {
                return _disPlayName;
            }
            set
            {
                _disPlayName = value;
                RaisePropertyChanged(NameProperty);
            }
        }

        /// <summary>
        /// Child nodes expanded state
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                if (_isExpanded == value)
                    return;
                // Children are rebuilt before the flag and notification change, so the expanded
                // view sees real nodes instead of the placeholder. Every expand rebuilds them
                // again, while collapsing keeps the loaded children.
                if (value)
                    RefreshChildren();
                _isExpanded = value;
                RaisePropertyChanged(IsExpandedProperty);
            }
        }

        /// <summary>
        /// Node Selected State
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // This flag and the ones after it skip the notification when the value is
                // unchanged.
                if (value == _isSelected) return;
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Enabled editor state
        /// </summary>
        public bool IsEditable
        {
            get
            {
                return _isEditable;
            }
            set
            {
                if (value == _isEditable) return;
                _isEditable = value;
                RaisePropertyChanged("IsEditable");
            }
        }

        /// <summary>
        /// Editing State
        /// </summary>
        public bool IsEditing
        {
            get
            {
                return _isEditing;
            }
            set
            {
                if (value == _isEditing) return;
                _isEditing = value;
                RaisePropertyChanged("IsEditing");
            }
        }

        /// <summary>
        /// IsEnabled and IsVisible start true; the other flags start false.
        /// </summary>
        private bool _isEnabled = true;

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (value == _isEnabled) return;
                _isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }

        private bool _isVisible = true;

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (value == _isVisible) return;
                _isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }

        public string Remarks
        {
            get { return _remarks; }
            set
            {
                if (value == _remarks) return;
                _remarks = value;
                RaisePropertyChanged("Remarks");
            }
        }
        #endregion

        #region Init

        /// <summary>
        /// Assigns through the private setter; a null path raises no notification because the field
        /// already starts null.
        /// </summary>
        protected AbstractFileTreeItem(string fullPathName)
        {
            FullPathName = fullPathName;
        }
        #endregion


        #region Methods


        /// <summary>
        /// Refresh Children
        /// </summary>
        public abstract void RefreshChildren();

        /// <summary>
        /// DirectoryItem and DriveRootItem implement this by merging added and removed entries into
        /// the existing collection instead of rebuilding it; FileItem does nothing.
        /// </summary>
        public abstract void UpdateChildren();

        /// <summary>
        /// Remove the children of node
        /// </summary>
        public virtual void DeleteChildren()
        {
            if (_children == null) return;
            for (int i = 0; i < _children.Count; ++i)
            {
                _children[i].DeleteChildren();
                _children[i] = null;
                _children.RemoveAt(i);
            }
            // Leaves Children null; the RefreshChildren implementations create a new collection
            // when they find it null.
            _children = null;
        }

        /// <summary>
        /// Obtain current system two-tier directory, disk node, used to initialize the directory tree
        /// </summary>
        /// <returns></returns>
        public virtual List<AbstractFileTreeItem> GetDriveItem()
        {
            // Any exception discards the list and returns null, which DriveRootItem treats as no
            // change.
            try
            {
                List<AbstractFileTreeItem> driveItems = new List<AbstractFileTreeItem>();

                //Get desktop directory information
                string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                // The desktop is always the first node, and its path comes from the current user's
                // Desktop special folder.
                DirectoryItem DesktopItem = new DirectoryItem(desktopPath)
                {
                    DisplayName = "Desktop",
                    Icon = ShellIcon.GetLargeBitmapSource(desktopPath),
                    Children = new ObservableCollection<AbstractFileTreeItem>()
                };
                // The placeholder child is added only when the desktop has a subfolder or a
                // supported file, so an empty desktop shows no expander.
                if (HasSubDirectory(desktopPath) || HasSupportedFile(desktopPath))
                    DesktopItem.Children.Add(new DirectoryItem(string.Empty));

                driveItems.Add(DesktopItem);

                //Get Drives information
                foreach (DriveInfo drive in DriveInfo.GetDrives())
                {
                    // Drives that are not ready, such as an empty optical drive, are left out.
                    if (drive.IsReady)
                    {
                        // A drive name such as C:\ becomes the path C:, so child paths joined with
                        // a backslash come out as C:\Music.
                        string path = drive.Name.Replace("\\", "");
                        var DriveName = drive.Name;
                        DriveItem item = new DriveItem(path)
                        {
                            DisplayName = DriveName,
                            Icon = ShellIcon.GetLargeBitmapSource(drive.Name),
                            Children = new ObservableCollection<AbstractFileTreeItem>()
                        };

                        // Drives get a placeholder without any check of whether they hold
                        // anything.
                        item.Children.Add(new DirectoryItem(string.Empty));
                        driveItems.Add(item);
                    }

                }

                return driveItems;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Get the sub directories of a directory
        /// </summary>
        /// <param name="fullFileName">Full file name</param>
        /// <returns></returns>
        public virtual List<AbstractFileTreeItem> GetDirectoryItem(string fullFileName)
        {
            try
            {
                List<AbstractFileTreeItem> subitems = new List<AbstractFileTreeItem>();

                DirectoryInfo directoryInfo = new DirectoryInfo(fullFileName);

                // A missing folder returns null rather than an empty list.
                if (!directoryInfo.Exists) return null;

                // One shell icon, looked up for the temp folder, is shared by all subfolder nodes
                // instead of doing one lookup per folder.
                var fileIcon = ShellIcon.GetLargeBitmapSource(Path.GetTempPath());
                foreach (var subDir in directoryInfo.EnumerateDirectories())
                {
                    //make sure this directory is not hidden (like application data)
                    if ((subDir.Attributes & (FileAttributes.Hidden | FileAttributes.System)) == 0)
                    {
                        // The child path is built from this node's FullPathName, not from
                        // fullFileName; the two are the same for the calls made in DirectoryItem.
                        var path = FullPathName + "\\" + subDir.Name;
                        var icon = fileIcon;

                        var item = new DirectoryItem(path)
                        {
                            DisplayName = subDir.Name,
                            Icon = icon,
                            Children = new ObservableCollection<AbstractFileTreeItem>()
                        };
                        // The placeholder is added only when the subfolder has a subfolder or a
                        // supported file of its own.
                        if (HasSubDirectory(path) || HasSupportedFile(path))
                            item.Children.Add(new DirectoryItem(string.Empty));

                        subitems.Add(item);
                    }
                }

                return subitems;
            }
            catch (Exception)
            {
                // An exception partway through, such as access being denied, drops the items
                // already gathered and returns null.
                return null;
            }
        }


        /// <summary>
        /// Lists only the folder's .wav and .mp3 files, each with its own shell icon; file nodes
        /// get no Children collection, and errors return null.
        /// </summary>
        public virtual List<AbstractFileTreeItem> GetFileItem(string fullFileName)
        {
            try
            {
                List<AbstractFileTreeItem> subitems = new List<AbstractFileTreeItem>();

                DirectoryInfo directoryInfo = new DirectoryInfo(fullFileName);

                if (!directoryInfo.Exists) return null;

                foreach (var file in directoryInfo.EnumerateFiles())
                {
                    if (IsSupportFile(file.FullName))
                    {
                        var item = new FileItem(file.FullName)
                        {
                            DisplayName = file.Name,
                            Icon = ShellIcon.GetLargeBitmapSource(file.FullName),
                        };
                        subitems.Add(item);
                    }
                }

                return subitems;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Any stops at the first entry found, so large folders are not fully enumerated; an
        /// unreadable folder counts as having none.
        /// </summary>
        private bool HasSubDirectory(string directoryPath)
        {
            try
            {
                DirectoryInfo dir = new DirectoryInfo(directoryPath);
                return dir.EnumerateDirectories().Any();
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool HasSupportedFile(string directoryPath)
        {
            try
            {
                DirectoryInfo dir = new DirectoryInfo(directoryPath);
                return dir.EnumerateFiles().Any(fileInfo => IsSupportFile(fileInfo.FullName));
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool IsSupportFile(string filePath)
        {
            try
            {
                string extension = Path.GetExtension(filePath);
                // The extension is compared without regard to case: song.MP3 passes, while a.wma
                // and a name without an extension fail.
                if (string.Compare(extension, ".wav", StringComparison.OrdinalIgnoreCase) != 0 &&
                    string.Compare(extension, ".mp3", StringComparison.OrdinalIgnoreCase) != 0)
                    return false;

                return true;
            }
            catch (Exception)
            {
                // Any exception counts as unsupported.
                return false;
            }
        }
        #endregion

    }
}
