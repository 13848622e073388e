/*
 * When the power-on play switch changes on an NY2 project, the power-on-play sentence rule runs
 * first, then the power-on loop and alarm snooze option rules. Options of any other type are left
 * untouched.
 */
using Quaneno.QTone.Core.Rules;
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core.Factory;

namespace Quaneno.QTone.Core.Rules
{
    internal class NY2AARule_PowerOnPlay_Changed : AbstractRule<SwitchType>
    {
        public NY2AARule_PowerOnPlay_Changed(QToneProject project) : base(project)
        {

        }
        public override void Excuse()
        {
            if (this.Project.Option is NY2Option option)
            {
                NY2AARule.SENTENCE_POPSentences_Rule(this.Project, option);
                NY2AARule.OPTION_PowerOnLoop_Rule(option);
                NY2AARule.OPTION_AlarmSnooze_Rule(option);
            }
        }


    }
}
