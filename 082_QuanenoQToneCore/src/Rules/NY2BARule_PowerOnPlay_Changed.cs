/*
 * When power-on play changes and the option is an NY2Option, reapplies three dependent rules in
 * this order: power-on sentences, then power-on loop, then alarm snooze. Other option types are
 * ignored.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core.Collection;

namespace Quaneno.QTone.Core.Rules
{
    class NY2BARule_PowerOnPlay_Changed : AbstractRule<SwitchType>
    {
        public NY2BARule_PowerOnPlay_Changed(QToneProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            if (Project.Option is NY2Option option)
            {
                NY2BARule.SENTENCE_POPSentences_Rule(Project,option);
                NY2BARule.OPTION_PowerOnLoop_Rule(option);
                NY2BARule.OPTION_AlarmSnooze_Rule(option);
            }
        }
    }
}
