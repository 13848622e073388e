/*
 * Callbacks that report an error at a line and column, either as a number or as a message, plus a
 * named source of parseable text.
 */
namespace Quaneno.QCode.Parser
{
    public delegate void ErrorCodeProc(int line, int col, int n);

    public delegate void ErrorMsgProc(int line, int col, string msg);

    public interface IParseableContent
    {
        string ParseableContentName { get; }

        string ParseableText { get; }
    }
}
