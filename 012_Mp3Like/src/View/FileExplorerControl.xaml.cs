using Mp3Like.Model.FileExplorerModel;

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
        }
    }
}
