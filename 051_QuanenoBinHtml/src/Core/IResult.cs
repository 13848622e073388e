/*
 * An option value seen as display text, as a number and as raw text.
 */
namespace Quaneno.Bin.Html.Core
{
    interface IResult
    {
        string GetText();
        int GetValue();
        string GetRawText();
    }
}
