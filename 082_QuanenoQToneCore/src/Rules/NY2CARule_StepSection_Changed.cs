/*
 * Reacts to a step's section being changed by rechecking the step's play speed, tempo and envelope
 * length. It then rebuilds each pin's output signal list and selection for the step, and finally
 * recomputes the total ROM size.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core.Rules;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>当鸣叫步长的指定项目更改的时候产生的规则类</summary>
    internal class NY2CARule_StepSection_Changed : AbstractStepRule<NY2Section>
    {
        public NY2CARule_StepSection_Changed(QToneProject project)
            : base(project)
        {
        }

        #region V IRule

        /// <summary>执行该Rule注解所说明的工作内容</summary>
        public override void Excuse()
        {
            /// 检查速度项目
            GlobalRule.OPTION_Step_PlaySpeed_Rule(Step);
            GlobalRule.OPTION_Step_PlayTempo_Rule(Step);
            GlobalRule.OPTION_Step_EnvelopeLengt_Rule(Step);
            var option = Project.Option as NY2Option;
            foreach(var pin in Project.Pins)
            {
                // The if governs only the list refresh, so ModifyOutputSignal below runs for every
                // pin even when the option is not an NY2Option. Each pin value is cast to NY2Pin,
                // which throws for any other pin type.
                if(option != null)
                GlobalRule.ModifyOutputSignalList(
                    Project.Chip.ICSeries, Step,
                    (NY2Pin)pin.Value,
                    (option.InternalFeedback.Value == SwitchType.Off && pin.Key ==  PinType.A) ||
                    (option.InternalFeedback_2nd.Value == SwitchType.Off && pin.Key == PinType.F)
                    );
                GlobalRule.ModifyOutputSignal(Step, pin.Key);
            }
            Project.CaculateTotalRomSize();
        }

        #endregion
    }
}
