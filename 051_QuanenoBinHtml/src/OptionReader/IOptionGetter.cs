/*
 * Gets option fields by DP, singly or for a list, and checks presence.
 */
using System.Collections.Generic;

namespace Quaneno.Bin.Html.OptionReader
{
    interface IOptionGetter
    {
        IList<IOptionField> Get(IList<DP> displayItem);
        IOptionField Get(DP displayItem);
        bool Contains(DP displayItem);
    }
}
