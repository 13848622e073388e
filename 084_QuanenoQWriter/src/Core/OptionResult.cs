/*
 * Prints one option as a "Title : text" line ending in CRLF. A rule, when set, replaces the
 * option's own text and runs even when IsOK is false. A not-OK result or an empty text prints
 * nothing, so a rule hides the line by returning empty.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.QWriter.Core.Collection;
using Quaneno.Util;

namespace Quaneno.QWriter.Core
{
    internal class OptionResult<T> : Abstract_OptionResult<T> 
    {
        internal OptionResult(Option<T> option, OptionItem optionItem, IRule rule, Abstract_TitleCollection titleCollection = null)
            : base(option, optionItem, rule, titleCollection)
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

            return Title + " : " + text + "\r\n";
        }
    }
}
