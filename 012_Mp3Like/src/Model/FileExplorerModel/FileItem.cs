/*
 * Leaf node for a .wav or .mp3 file; both child methods do nothing, so it never loads children.
 */
namespace Mp3Like.Model.FileExplorerModel
{
    /// <summary>
    ///  Wave,VoiceFont etc file tree item
    /// </summary>
    public class FileItem : AbstractFileTreeItem
    {
        public FileItem(string fullPathName) : base(fullPathName)
        {
        }

        public override void RefreshChildren()
        {
        }

        public override void UpdateChildren()
        {
        }
    }
}
