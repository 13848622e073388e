/*
 * Wraps a result and replaces its display text, while the value and raw text still come from the
 * wrapped result. With no wrapped result the value is 0 and the raw text is empty.
 */
namespace Quaneno.Bin.Html.OptionFields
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
                return _result.GetValue();
            return 0;
        }

        public string GetRawText()
        {
            if (_result != null)
                return _result.GetRawText();
            return string.Empty;
        }
    }
}
