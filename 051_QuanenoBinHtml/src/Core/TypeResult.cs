/*
 * Holds a typed value with a separately supplied number and display text; nothing is derived from
 * the value, so the caller must keep all three consistent.
 */
namespace Quaneno.Bin.Html.Core
{
    class TypeResult<T> : ITypeResult<T>
    {
        #region Constructor and Fields
        public TypeResult(T value, int num, string text = "")
        {
            _num = num;
            _text = text;
            Value = value;
        }

        private readonly int _num;
        private readonly string _text;
        #endregion

        #region IResult implement
        public string GetText()
        {
            return _text;
        }

        public int GetValue()
        {
            return _num;
        }

        public string GetRawText()
        {
            // Lowercase hex of the stored number, e.g. 26 gives "1a".
            return _num.ToString("x");
        }
        #endregion

        #region ITypeResult implment
        public T Value { get; private set; }
        #endregion
    }
}
