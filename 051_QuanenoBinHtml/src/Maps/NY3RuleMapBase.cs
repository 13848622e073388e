/*
 * Holds the global rules shared by the NY3 maps, each of which calls this first from its own
 * GlobalItem. LVR level and PWM anti-noise rows are hidden unless the target OTP generation is A
 * or AB.
 */
namespace Quaneno.Bin.Html.Maps
{
    using Quaneno.Bin.Core;
    using ConfigData = Quaneno.Bin.Html.ConfigData;
    using Quaneno.Bin.Core.Options;
    using Quaneno.Bin.Html.Rules;
    using Quaneno.Bin.Html.Rules.Ny3;
    using Quaneno.Bin.Html.RuleCondition;
    using Quaneno.Core;
    using Quaneno.Util;

    /// <summary>
    /// RuleMap基本クラス
    /// </summary>
    internal abstract class NY3RuleMapBase : AbstractRuleMap
    {
        #region Methods

        /// <see cref="Rules.IRuleMap.GlobalItem"/>
        protected override void GlobalItem(ConfigData config)
        {
            Set(DP.LvrLevel, Rule.Hide(When.Not.TargetOtpGeneration(config,ChipGeneration.A,ChipGeneration.AB)));
            // A second rule on the same item: besides the hide rule above, LVR level is labelled
            // LVR Voltage.
            Set(DP.LvrLevel, Rule.ChangeOptionName("LVR Voltage"));

            Set(DP.PWMAntiNoise, Rule.Hide(
                When.Not.TargetOtpGeneration(config, ChipGeneration.A, ChipGeneration.AB)
                ));
        }

        #endregion
    }
}
