/*
 * When a step's section changes, re-runs the play speed, play tempo and envelope length rules on
 * that step. For each project pin it then rebuilds the step's output-signal list, only under an
 * NY2Option and with the flag true for pin B when feedback is Off. It revalidates the pin's output
 * signal, and finally recalculates the total ROM size.
 */
using Quaneno.Bin.Core.Options;
namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    ///     修改StepTable的Section屬性規則
    /// </summary>
    internal class NY2DARule_StepSection_Changed : AbstractStepRule<NY2Section>
    {
        public NY2DARule_StepSection_Changed(QToneProject project)
            : base(project)
        {
        }

        public override void Excuse()
        {
            GlobalRule.OPTION_Step_PlaySpeed_Rule(Step);
            GlobalRule.OPTION_Step_PlayTempo_Rule(Step);
            GlobalRule.OPTION_Step_EnvelopeLengt_Rule(Step);

            var option = Project.Option as NY2Option;
            foreach (var pin in Project.Pins)
            {
                if (option != null)
                {
                    GlobalRule.ModifyOutputSignalList(Project.Chip.ICSeries, Step, (NY2Pin)pin.Value, option.InternalFeedback.Value == SwitchType.Off && pin.Key == PinType.B);
                }

                GlobalRule.ModifyOutputSignal(Step, pin.Key);
            }

            Project.CaculateTotalRomSize();
        }
    }
}
