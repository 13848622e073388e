/*
 * Empty result with empty text, a zero value and empty raw text; Instance is one shared object for
 * callers to reuse.
 */
namespace Quaneno.Bin.Html.Core.OptionFields
{
    internal class NullResult : IResult
    {
        public static NullResult Instance = new NullResult();

        public string GetText()
        {
            return string.Empty;
        }

        public int GetValue()
        {
            return 0;
        }

        public string GetRawText()
        {
            return string.Empty;
        }
    }
}
