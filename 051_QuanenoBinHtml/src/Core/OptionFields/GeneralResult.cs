/*
 * Plain result holding a text and an integer value fixed at construction.
 */
namespace Quaneno.Bin.Html.Core.OptionFields
{
    internal class GeneralResult : IResult
    {
        private readonly string _text;
        private readonly int _value;

        public GeneralResult(string text, int value)
        {
            _text = text;
            _value = value;
        }

        public virtual string GetText()
        {
            return _text;
        }

        public virtual int GetValue()
        {
            return _value;
        }

        public virtual string GetRawText()
        {
            // The raw text is the value in lowercase hex with no prefix; for example, 255 gives
            // "ff".
            return string.Format("{0:x}", GetValue());
        }
    }
}
