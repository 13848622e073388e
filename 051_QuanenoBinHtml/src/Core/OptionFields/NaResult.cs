/*
 * Shows "N/A" as text while passing value and raw text through from the wrapped result, which must
 * not be null.
 */
namespace Quaneno.Bin.Html.Core.OptionFields
{
    internal class NaResult : IResult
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
