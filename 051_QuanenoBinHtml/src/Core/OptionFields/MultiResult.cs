/*
 * Combined result whose text is given by the caller and whose value is always 0; its raw text is
 * the comma-joined raw text of its children.
 */
namespace Quaneno.Bin.Html.Core.OptionFields
{
    internal class MultiResult : CombineResult
    {
        private readonly string _text;

        public MultiResult(string text,params IResult[] results) : base(results)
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
