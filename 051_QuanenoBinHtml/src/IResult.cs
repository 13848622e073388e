/*
 * An option value given as display text, integer value and raw text.
 */
namespace Quaneno.Bin.Html
{
    interface IResult
    {
        string GetText();
        int GetValue();
        string GetRawText();
    }
}
