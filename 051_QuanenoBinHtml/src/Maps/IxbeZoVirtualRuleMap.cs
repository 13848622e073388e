using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Maps
{
    /// <summary>
    /// Uses the IxbeZo rules unchanged and adds no rules of its own.
    /// </summary>
    class IxbeZoVirtualRuleMap : IxbeZoRuleMap
    {
    }
}
