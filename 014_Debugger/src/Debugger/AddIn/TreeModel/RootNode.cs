namespace Debugger.AddIn.TreeModel
{
    /// <summary>
    /// A group of rows, e.g. a register group of the register pad.
    /// </summary>
    public class RootNode : AbstractNode
    {
        public RootNode(string name)
        {
            Name = name;
        }
    }
}
