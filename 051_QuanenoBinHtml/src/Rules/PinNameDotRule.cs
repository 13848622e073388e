/*
 * Rewrites a pin name such as "PA10" as "PA.10".
 */
using System.Text.RegularExpressions;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.Rules
{
    internal class PinNameDotRule : AbstractModifyResultRule
    {
        /// <summary>
        /// Matches P followed by a letter A to F and then digits, in any case.
        /// </summary>
        private readonly Regex re = new Regex(@"(p[a-f])(\d+)", RegexOptions.IgnoreCase);

        public PinNameDotRule(IRuleCondition condition) : base(condition)
        {
        }

        protected override IResult ChangeResult(IResult origResult, IGetOptionable target, IBinFileWrap binfile)
        {
            if (origResult == null)
            {
                return null;
            }

            string txt = origResult.GetText();
            Match m = this.re.Match(txt);
            if (!m.Success)
            {
                return origResult;
            }

            // Only the first match is kept and any other text in the result is dropped, so "PB3
            // (in)" becomes "PB.3".
            txt = m.Groups[1].Value + "." + m.Groups[2].Value;
            return new ChangeTextResult(txt, origResult);
        }
    }
}
