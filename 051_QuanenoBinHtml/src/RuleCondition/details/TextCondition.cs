/*
 * Provides text tests on an option of the target being rendered: TextCondition holds an option
 * item and builds either an exact-match or a prefix-match condition for it. Both conditions
 * compare the option's display text from GetText, and both give false when the target has no
 * result for the option.
 */
using System;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.RuleCondition.details
{
    internal class TextCondition
    {
        private readonly OptionItem option;

        public TextCondition(OptionItem option)
        {
            this.option = option;
        }

        public TextEqual IsEqual(string text)
        {
            return new TextEqual(option, text);
        }
        public TextStartWith IsStartWith(string text)
        {
            return new TextStartWith(option, text);
        }
    }

    internal class TextStartWith : AbstractRuleCondition
    {
        private readonly OptionItem option;
        private readonly string text;

        public TextStartWith(OptionItem option, string text)
        {
            this.option = option;
            this.text = text;
        }

        public override bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            IResult result = target.GetOption(option);
            if (result == null)
            {
                return false;
            }
            // StartsWith without a comparison argument compares under the current culture; an
            // empty prefix always matches.
            if (result.GetText().StartsWith(text))
            {
                return true;
            }
            return false;

        }
    }

    internal class TextEqual : AbstractRuleCondition
    {
        private readonly OptionItem option;
        private readonly string text;

        public TextEqual(OptionItem option, string text)
        {
            this.option = option;
            this.text = text;
        }

        public override bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            IResult result = target.GetOption(option);
            if (result == null)
            {
                return false;
            }
            // The == operator on strings compares ordinally and case-sensitively.
            if (result.GetText()==text)
            {
                return true;
            }
            return false;

        }
    }
}
