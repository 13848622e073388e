/*
 * When a step's section changes, the step's play speed, tempo and envelope-length rules run again.
 * Each pin's output-signal list and value for the step are refreshed, and the project's total ROM
 * size is recalculated.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core.Factory;

namespace Quaneno.QTone.Core.Rules
{
    internal class NY2AARule_StepSection_Changed : AbstractStepRule<NY2Section>
    {
        public NY2AARule_StepSection_Changed(QToneProject project) : base(project)
        {

        }
        public override void Excuse()
        {
            GlobalRule.OPTION_Step_PlaySpeed_Rule(Step);
            GlobalRule.OPTION_Step_PlayTempo_Rule(Step);
            GlobalRule.OPTION_Step_EnvelopeLengt_Rule(Step);
            var option = this.Project.Option as NY2Option;
            foreach (var localPin in this.Project.Pins)
            {
                if (option != null)
                {
                    // The list rebuild needs an NY2Option and casts every pin to NY2Pin.
                    // ModifyOutputSignal still runs when the option is not an NY2Option.
                    GlobalRule.ModifyOutputSignalList(this.Project.Chip.ICSeries, Step, (NY2Pin)localPin.Value, option.InternalFeedback.Value == SwitchType.OFF && localPin.Key == PinType.P1);
                }
                GlobalRule.ModifyOutputSignal(Step, localPin.Key);
            }
            this.Project.CaculateTotalRomSize();
        }


    }
}
