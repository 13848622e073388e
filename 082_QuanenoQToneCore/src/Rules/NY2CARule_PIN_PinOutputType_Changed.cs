/*
 * Reacts to a pin's output type being changed by mapping the old and new types to output signals
 * and running NY2CARule.PIN_ConnectedType_Rule for the pin. It then walks every sentence in both
 * sentence groups, rebuilding that sentence's signal list for this pin and correcting the selected
 * signal. Nothing runs unless the project option is an NY2Option and the pin exists in
 * Project.Pins.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core.Rules;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>当输出模式更改时所处理的规则</summary>
    internal class NY2CARule_PIN_PinOutputType_Changed : AbstractPinRule<PinOutputType>
    {
        public NY2CARule_PIN_PinOutputType_Changed(QToneProject project) : base(project)
        {
        
        }

        #region V IRule

        /// <summary>执行该Rule注解所说明的工作内容</summary>
        public override void Excuse()
        {
            // ExValue is the type before the change and Value the type after it. Both are mapped
            // through the chip's IC series, so they can be compared with what sentences currently
            // store.
            var option_old = Quaneno.QTone.Core.Factory.OptionFactory.GetOutputSignal(
                Project.Chip.ICSeries, 
                ExValue);
            var option_new = Quaneno.QTone.Core.Factory.OptionFactory.GetOutputSignal(
                Project.Chip.ICSeries,
                Value);
            var option = Project.Option as NY2Option;
            var nowPin = Project.Pins.ContainsKey(Pin) ? Project.Pins[Pin] as NY2Pin : null;
            if (option != null && nowPin != null)
            {
                // 更新PWM块使用情况
                NY2CARule.PIN_ConnectedType_Rule(option, nowPin);
                // 对鸣叫声组执行处理
                foreach (var sentences in new Coro.Option_Sentence[] { Project.Sentences, Project.Sentences_Page2 })
                    foreach (var sentenceTable in sentences.Items)
                        foreach (var sentence in sentenceTable.Value)
                        {
                            var thisPin = Project.Pins.ContainsKey(Pin) ? (NY2Pin)Project.Pins[Pin] : null;
                            // The last argument is true only for pin A while InternalFeedback is
                            // Off, or for pin F while InternalFeedback_2nd is Off.
                            if (thisPin != null)
                                GlobalRule.ModifyOutputSignalList(
                                Project.Chip.ICSeries, sentence,
                                thisPin,
                                (option.InternalFeedback.Value == SwitchType.Off && nowPin.PinType == PinType.A) ||
                                (option.InternalFeedback_2nd.Value == SwitchType.Off && nowPin.PinType == PinType.F)
                                );
                            /// 替换旧的显示资源到新的显示资源
                            if (sentence.OutputSignal[Pin].Value == option_old ||
                                    !sentence.OutputSignal[Pin].List.ContainsKey(sentence.OutputSignal[Pin].Value))
                                    sentence.OutputSignal[Pin].Value = option_new;
                            /// 如果新的显示资源还没有 
                            if (!sentence.OutputSignal[Pin].List.ContainsKey(sentence.OutputSignal[Pin].Value))
                                sentence.OutputSignal[Pin].Value = StepOutputSignalType.None;
                        }
            }
        }

        #endregion
    }
}
