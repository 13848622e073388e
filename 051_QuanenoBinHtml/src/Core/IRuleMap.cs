/*
 * Rules keyed by DP, filled from a configuration through Init.
 */
using System.Collections.Generic;

namespace Quaneno.Bin.Html.Core
{
    interface IRuleMap : IDictionary<DP, IRule>
    {
        void Init(IConfigImp config);

    }
}
