namespace Mp3Like.Model
{
    /// <summary>
    /// A node of the tree views of the tool (the file browser).
    /// </summary>
    public interface ITreeItem
    {
    }
}
