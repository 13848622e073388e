/*
 * Wraps a result to replace only its displayed text. Value and raw text still come from the
 * wrapped result, falling back to 0 and an empty string when it is null.
 */
namespace Quaneno.Bin.Html.Core.OptionFields
{
    internal class ChangeTextResult : IResult
    {
        private readonly string _text;
        private readonly IResult _result;

        public ChangeTextResult(string text, IResult result)
        {
            _text = text;
            _result = result;
        }
        public string GetText()
        {
            return _text;
        }

        public int GetValue()
        {
            if (_result != null)
            {
                return _result.GetValue();
            }
            return 0;
        }

        public string GetRawText()
        {
            if (_result != null)
            {
                return _result.GetRawText();
            }

            return string.Empty;
        }
    }
}
