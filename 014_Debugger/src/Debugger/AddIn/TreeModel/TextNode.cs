namespace Debugger.AddIn.TreeModel
{
    /// <summary>
    /// A watch: an expression and the text of its value.
    /// </summary>
    public class TextNode : AbstractNode
    {
        public TextNode(string name, string text)
        {
            Name = name;
            Text = text;
        }
    }
}
