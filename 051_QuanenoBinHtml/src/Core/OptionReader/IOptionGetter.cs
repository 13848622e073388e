/*
 * Finds option fields for DP keys, one at a time or as a list, with a presence check.
 */
using System.Collections.Generic;

namespace Quaneno.Bin.Html.Core.OptionReader
{
    interface IOptionGetter
    {
        IList<IOptionField> Get(IList<DP> displayItem);
        IOptionField Get(DP displayItem);
        bool Contains(DP displayItem);
    }
}
