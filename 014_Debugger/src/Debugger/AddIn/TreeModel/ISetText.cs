namespace Debugger.AddIn.TreeModel
{
    /// <summary>
    /// A node whose text the user can edit.
    /// </summary>
    public interface ISetText
    {
        bool CanSetText { get; }

        bool SetText(string text);
    }
}
