/*
 * Result with caller-supplied text and a value fixed at 0; the given results are handed to
 * CombineResult.
 */
namespace Quaneno.Bin.Html.OptionFields
{
    class MultiResult : CombineResult
    {
        private readonly string _text;
        public MultiResult(string text, params IResult[] results) : base(results)
        {
            _text = text;
        }

        public override string GetText()
        {
            return _text;
        }

        public override int GetValue()
        {
            return 0;
        }
    }
}
