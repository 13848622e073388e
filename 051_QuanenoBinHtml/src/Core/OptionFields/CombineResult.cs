/*
 * Base for results built from several child results. It supplies the raw text by joining each
 * child's raw text with commas, while subclasses decide the text and the value.
 */
using System.Text;

namespace Quaneno.Bin.Html.Core.OptionFields
{
    internal abstract class CombineResult : IResult
    {
        private readonly IResult[] _results;

        protected CombineResult(params IResult[] results)
        {
            _results = results;
        }

        public string GetRawText()
        {
            // No children gives a single space, not an empty string.
            if (_results.Length == 0)
            {
                return " ";
            }

            var raw = new StringBuilder();
            raw.Append(_results[0].GetRawText());
            for(int index = 1;index<_results.Length;index++)
            {
                // Null children after the first are skipped along with their comma.
                if (_results[index] != null)
                {
                    raw.Append(",");
                    raw.Append(_results[index].GetRawText());
                }
            }
            return raw.ToString();
        }

        public abstract string GetText();
        public abstract int GetValue();
    }
}
