/*
 * Wraps another result so its text always reads "N/A", while the value and raw text still come
 * from the wrapped result, which must be non-null.
 */
namespace Quaneno.Bin.Html.OptionFields
{
    class NaResult : IResult
    {
        private readonly IResult _result;
        public NaResult(IResult result)
        {
            _result = result;
        }

        public string GetText()
        {
            return "N/A";
        }

        public int GetValue()
        {
            return _result.GetValue();
        }

        public string GetRawText()
        {
            return _result.GetRawText();
        }
    }
}
