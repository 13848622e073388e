namespace Debugger.AddIn.TreeModel
{
    /// <summary>
    /// A named value with its address, e.g. a register; its text can be edited.
    /// </summary>
    public class ValueNode : AbstractNode, ISetText
    {
        public ValueNode(string name, string address, string text, string type, string page)
        {
            Name = name;
            Address = address;
            Text = text;
            Type = type;
            Page = page;
        }

        public bool CanSetText
        {
            get { return true; }
        }

        public bool SetText(string text)
        {
            Text = text;
            return true;
        }
    }
}
