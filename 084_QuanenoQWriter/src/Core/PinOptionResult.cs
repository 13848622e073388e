/*
 * Works like OptionResult, but Print returns the text alone, with no title or line break, and the
 * title always comes from Global_TitleCollection. A not-OK result or empty rule output prints
 * nothing.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.QWriter.Core.Collection;
using Quaneno.Util;

namespace Quaneno.QWriter.Core
{
    internal class PinOptionResult<T> : Abstract_OptionResult<T>
    {
        internal PinOptionResult(Option<T> option, OptionItem optionItem, IRule rule)
            : base(option, optionItem, rule, null)
        {
        }

        public override string Print(Abstract_GlobalOptionCollection options)
        {
            string text = Text;

            if (Rule != null)
            {
                text = Rule.Execute(options, this);
            }

            if (!IsOK || string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            return  text;
        }
    }
}
