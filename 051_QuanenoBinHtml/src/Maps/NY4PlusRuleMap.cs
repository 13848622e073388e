namespace Quaneno.Bin.Html.Maps
{
    /// <summary>
    /// Adds no rules of its own, so NY4Plus reports use the IxbeZo rule map unchanged.
    /// </summary>
    class NY4PlusRuleMap : IxbeZoRuleMap
    {
        public NY4PlusRuleMap()
        {
        }
    }
}
