/*
 * Holds a fixed display text and an integer value; the raw text is the value in lowercase hex (255
 * gives "ff") and follows any overridden GetValue.
 */
namespace Quaneno.Bin.Html.OptionFields
{
    class GeneralResult : IResult
    {
        private readonly string _text;
        private readonly int _value;

        public GeneralResult(string text, int value = 0)
        {
            _text = text;
            _value = value;
        }

        public virtual string GetText()
        {
            return this._text;
        }

        public virtual int GetValue()
        {
            return _value;
        }

        public virtual string GetRawText()
        {
            return string.Format("{0:x}", GetValue());
        }
    }
}
