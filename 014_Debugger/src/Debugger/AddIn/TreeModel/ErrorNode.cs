namespace Debugger.AddIn.TreeModel
{
    /// <summary>
    /// A watch whose value could not be read; its text tells why.
    /// </summary>
    public class ErrorNode : AbstractNode
    {
        public ErrorNode(string name, string message)
        {
            Name = name;
            Text = message;
        }
    }
}
