/*
 * Extends the Ny2 base map's global rules for this variant. After the base rules are registered,
 * eight options get display names and the pin I/O mode column is hidden for O1-type pin rows.
 * Sent_O2 is relabelled "Int.FB" under a condition on the KO151 internal-feedback option.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.Rules;
using Quaneno.Bin.Html.Core.RuleCondition;
using OptionItem = Quaneno.Bin.Core.OptionItem;

namespace Quaneno.Bin.Html.Maps.Ny2
{
    class Ny2BaRuleMap : Ny2RuleMap
    {
        protected override void GlobalItem(IConfig config)
        {
            // Runs the base registrations first, so every Set call below comes after the base ones
            // for the same keys.
            base.GlobalItem(config);
            Set(DP.VoiceSelect1, new ChangeOpName("Voice-Select"));
            Set(DP.ToggleOnOff1, new ChangeOpName("Toggle On/Off"));
            Set(DP.ToggleOnOffKey1, new ChangeOpName("Toggle Key"));
            Set(DP.EdgeLoop1, new ChangeOpName("Edge-Loop"));
            Set(DP.LoopOnOff1, new ChangeOpName("Loop On/Off"));
            Set(DP.LevelSequential1, new ChangeOpName("Level-Sequential"));
            Set(DP.InternalFeedback1, new ChangeOpName("Internal-Feedback"));
            Set(DP.InternalFeedbackPath1, new ChangeOpName("Internal-Feedback Path"));
            Set(DP.Pin_IoMode, new HideRule(new OnPinTableType(PinType.O1)));

            OnBinfileSwitch isIntFB = new OnBinfileSwitch(OptionItem.KO151_INTERNAL_FB, SwitchType.Off);
            Set(DP.Sent_O2, new ChangeOpName("Int.FB", isIntFB));
        }
    }
}
