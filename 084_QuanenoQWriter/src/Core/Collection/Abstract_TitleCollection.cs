/*
 * Maps options to display titles: GetTitle returns a stored title when there is one and otherwise
 * falls back to the option's description text.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Util;

namespace Quaneno.QWriter.Core.Collection
{
    internal class Abstract_TitleCollection : Dictionary<OptionItem, string>
    {
        internal string GetTitle(OptionItem option)
        {
            return this.ContainsKey(option) ? this[option] : option.GetDescription();
        }
    }
}
