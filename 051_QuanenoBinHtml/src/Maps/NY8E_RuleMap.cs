/*
 * Rule map for this device that only hides the client item; its internal and non-internal passes
 * add nothing.
 */
namespace Quaneno.Bin.Html.Maps
{
	using Quaneno.Bin.Core.Options;
	using Quaneno.Bin.Core;
	using ConfigData = Quaneno.Bin.Html.ConfigData;
	using Quaneno.Bin.Html.Maps;
	using Quaneno.Bin.Html.Rules;
	using Quaneno.Bin.Html;
	using Quaneno.Tools;
	using Quaneno.Bin.Html.RuleCondition;

	internal class NY8E_RuleMap : AbstractRuleMap
	{
		#region Overrides

		protected override void GlobalItem(ConfigData config)
		{
			// Hide is given no When condition.
			Set(DP.PI_Client, Rule.Hide());
		}

		protected override void InternalItem(ConfigData config)
		{
		}

		protected override void NonInternalItem(ConfigData config)
		{
		}

		#endregion Overrides
	}
}
