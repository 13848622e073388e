/*
 * Reuses NY3CB_RuleMap's rules and, in the non-internal pass, also hides Sent_O2 unconditionally.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Rules;

namespace Quaneno.Bin.Html.Maps
{
    internal class NY3B021DRuleMap : NY3CB_RuleMap
    {
        protected override void NonInternalItem(ConfigData config)
        {
            base.NonInternalItem(config);

            Set(DP.Sent_O2, Rule.Hide());
        }
    }
}
