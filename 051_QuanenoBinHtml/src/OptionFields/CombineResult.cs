using System.Text;

namespace Quaneno.Bin.Html.OptionFields
{
    /// <summary>
    /// Base for results built from several results. It joins their raw texts with commas, and
    /// subclasses decide the display text and value.
    /// </summary>
    internal abstract class CombineResult : IResult
    {
        private readonly IResult[] _results;

        public abstract string GetText();
        public abstract int GetValue();

        protected CombineResult(params IResult[] results)
        {
            _results = results;
        }


        public string GetRawText()
        {
            // With no results the raw text is a single space, not an empty string.
            if (_results.Length == 0)
                return " ";
            var str = new StringBuilder();
            str.Append(_results[0].GetRawText());
            for (int i = 1; i < _results.Length; i++)
            {
                // Null entries after the first are skipped along with their comma, so raw texts
                // "A", null, "B" give "A,B".
                if (_results[i] == null) continue;
                str.Append(",");
                str.Append(_results[i].GetRawText());
            }

            return str.ToString();
        }
    }
}
