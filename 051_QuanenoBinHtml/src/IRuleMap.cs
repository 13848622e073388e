/*
 * Dictionary from DP to IRule, set up from a ConfigData by Init.
 */
using System.Collections.Generic;

namespace Quaneno.Bin.Html
{
    interface IRuleMap: IDictionary<DP, IRule>
    {
        void Init(ConfigData config);
    }
}
