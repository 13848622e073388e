namespace Debugger.AddIn.TreeModel
{
    /// <summary>
    /// The breakpoints of one file in the breakpoints pad: Name is the file name shortened to the
    /// column, FullPath the file name the breakpoints have.
    /// </summary>
    public class BreakpointFolderNode : AbstractNode
    {
        public BreakpointFolderNode(string name, string fullPath, bool isFolderNode)
        {
            Name = name;
            FullPath = fullPath;
            IsFolderNode = isFolderNode;
            IsEnable = true;
        }

        public string FullPath { get; private set; }

        public bool IsFolderNode { get; private set; }
    }
}
