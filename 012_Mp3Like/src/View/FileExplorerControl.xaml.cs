using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Ioc;
using Mp3Like.Model.FileExplorerModel;
using Mp3Like.Service;

namespace Mp3Like.View
{
    /// <summary>
    /// Browser of the desktop and the drives, from which audio files are picked.
    /// </summary>
    public partial class FileExplorerControl
    {
        public FileExplorerControl()
        {
            InitializeComponent();

            var root = new DriveRootItem(string.Empty);
            root.RefreshChildren();
            FileTreeView.ItemsSource = root.Children;
            // The main window's Refresh raises the data service's event; the tree is filled again.
            SimpleIoc.Default.GetInstance<DataService>().RefreshFileBrowsers += sender => root.RefreshChildren();
        }

        /// <summary>
        /// Dragging an audio file hands its path to the audio list's drop as a List&lt;string&gt;.
        /// </summary>
        private void FileTreeViewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed || !((e.OriginalSource as FrameworkElement)?.DataContext is FileItem file)) return;
            DragDrop.DoDragDrop(FileTreeView, new DataObject(typeof(List<string>), new List<string> { file.FullPathName }), DragDropEffects.Copy);
        }
    }
}
