/*
 * Recalculates after one pin's IO mode changes. Pin, from the pin-rule base, names the pin to look
 * up. That pin runs its full set of pin rules, beginning with IO mode and then output and input
 * type. The sentence range is then recalculated for every pin, followed by the sentence tables,
 * the step table and the one-key reset on the select key pins. The output signal rule runs last on
 * both sentence lists.
 */
#region

using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

#endregion

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// 引脚 IO 模式改变时，重新执行相关规则。 Re-run the related rules when the IO mode of a pin changes.
    /// </summary>
    internal class NY4BBRule_PIN_IOModeChanged : AbstractPinRule<PinIoModeType>
    {
        /// <summary>
        /// 初始化 NY4BBRule_PIN_IOModeChanged 类的新实例。 Initialize the new instance of NY4BBRule_PIN_IOModeChanged class.
        /// </summary>
        /// <param name="project">工程文件。 Project File.</param>
        public NY4BBRule_PIN_IOModeChanged(QSpeechProject project)
            : base(project)
        {
        }

        /// <summary>
        /// 执行计算相关参数 Excute
        /// </summary>
        public override void Excuse()
        {
            var option = Project.Option as NY4Option;
            NY4Pin nowPin;

            // If the changed pin cannot be resolved, no rule runs.
            if (!OptionFactory.TryGetPin(Project.Pins, Pin, out nowPin)) return;

            #region Rules

            NY4BBRule.PIN_IOModeRule(nowPin, option);
            NY4BBRule.PIN_OutputTypeRule(nowPin, Project);
            NY4BBRule.PIN_InputTypeRule(nowPin, option, Project);
            NY4BBRule.PIN_TriggerFunctionRule(nowPin, option);
            NY4BBRule.PIN_ToggleOnOffRule(nowPin, option);
            NY4BBRule.PIN_OKYResetOnOffRule(nowPin, Project);
            NY4BBRule.PIN_LevelSequentialRule(nowPin, option);
            NY4BBRule.PIN_EdgeLoopRule(nowPin, option);
            NY4BBRule.PIN_LoopOnOffRule(nowPin, option);
            NY4BBRule.PIN_LoopEndRule(nowPin, option);
            NY4BBRule.PIN_DebounceRule(nowPin, option);
            NY4BBRule.PIN_TriggerModeRule(nowPin, option);
            NY4BBRule.PIN_TriggerMode_2ndRule(nowPin, option);

            // Sentence ranges are recalculated for each NY4 pin, not only the changed one, before
            // the sentence and step tables are rebuilt.
            foreach (var item in OptionFactory.GetPins<NY4Pin>(Project.Pins))
            {
                NY4BBRule.SentenceRangeRule(item.Value, Project);
            }

            NY4BBRule.SentenceRule(Project);
            NY4BBRule.Sentence2ndRule(Project);
            NY4BBRule.OKYStepTableRule(Project);

            // Each select that is On re-runs the reset rule on its key pin. A missing key pin is
            // skipped without returning, so the output signal rules below still run.
            if (option.Oky1Select.Value == SwitchType.On)
            {
                if (OptionFactory.TryGetPin(Project.Pins, option.Oky1Select.Key.Value, out NY4Pin outputPin))
                    NY4BBRule.PIN_OKYResetOnOffRule(outputPin, Project);
            }

            if (option.Oky2Select.Value == SwitchType.On)
            {
                if (OptionFactory.TryGetPin(Project.Pins, option.Oky2Select.Key.Value, out NY4Pin outputPin))
                    NY4BBRule.PIN_OKYResetOnOffRule(outputPin, Project);
            }

            // The output signal rule takes the changed pin and runs on the first sentence list and
            // on the page-two list.
            NY4BBRule.OutputSignalRule(Project.Sentences, option, nowPin, Project);
            NY4BBRule.OutputSignalRule(Project.Sentences_Page2, option, nowPin, Project);

            #endregion
        }
    }
}
