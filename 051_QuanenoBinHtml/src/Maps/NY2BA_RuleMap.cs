/*
 * Adds NY2BA display rules after the shared NY2 ones. It sets hyphenated names for eight
 * first-channel options and hides the I/O mode for BootOnly pins. It relabels output O2, not O1,
 * as Int.FB when the global first feedback-path service is On.
 */
using SP = Quaneno.Bin.Core.OptionItem;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.RuleCondition;
using Quaneno.Bin.Html.Rules;

namespace Quaneno.Bin.Html.Maps
{
    class NY2BA_RuleMap : NY2RuleMap 
    {
        protected override void GlobalItem(ConfigData config)
        {
            base.GlobalItem(config);

            // option name
            Set(DP.VoiceSelect1, Rule.ChangeOptionName("Voice-Select", null));
            // option name
            Set(DP.ToggleOnOff1, Rule.ChangeOptionName("Toggle On/Off", null));
            // option name
            Set(DP.ToggleOnOffKey1, Rule.ChangeOptionName("Toggle Key", null));
            // option name
            Set(DP.EdgeLoop1, Rule.ChangeOptionName("Edge-Loop", null));
            // option name
            Set(DP.LoopOnOff1, Rule.ChangeOptionName("Loop On/Off", null));
            // option name
            Set(DP.LevelSequential1, Rule.ChangeOptionName("Level-Sequential", null));
            // option name
            Set(DP.InternalFeedback1, Rule.ChangeOptionName("Internal-Feedback", null));
            // option name
            Set(DP.InternalFeedbackPath1, Rule.ChangeOptionName("Internal-Feedback Path", null));

            // Only BootOnly pins lose the I/O mode row.
            Set(DP.Pin_IoMode, Rule.Hide(When.PinType(PinType.BootOnly)));

            // O2 PIN name FB
            IRuleCondition n0 = When.GlobalOptionEqual(SP.InternalFeedbackPath1Service, SwitchType.On);
            // With the service On the O2 column reads Int.FB; with it Off, the parent makes the
            // feedback path item N/A instead.
            Set(DP.Sent_O2, Rule.ChangeOptionName("Int.FB", n0));
        }
    }
}
