/*
 * Empty result with empty text, empty raw text and a value of 0, shared through the static
 * Instance.
 */
namespace Quaneno.Bin.Html.OptionFields
{
    class NullResult : IResult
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
