/*
 * Lets an OptionItem value be supplied instead of the one read.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html
{
    public interface IOptionOverride
    {
        /// <summary>
        /// Returns whether the key is overridden; out parameters carry object, raw integer, text.
        /// </summary>
        bool Override(OptionItem key, out object value, out int raw_value, out string text);
    }
}
