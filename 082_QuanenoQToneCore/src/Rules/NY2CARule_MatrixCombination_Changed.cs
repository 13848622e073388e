/*
 * Reapplies the NY2 option, pin and sentence rules after the matrix-combination setting changes,
 * then rebuilds each NY2 pin's output-signal list over every step of both sentence pages. Nothing
 * happens unless the project's option is an NY2Option. The step loop sits inside the pin loop, so
 * each step is visited once per NY2 pin.
 */
namespace Quaneno.QTone.Core.Rules
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.QTone.Coro;
    using System.Linq;

    internal class NY2CARule_MatrixCombination_Changed : AbstractRule<MatrixCombinationType>
    {
        public NY2CARule_MatrixCombination_Changed(QToneProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // The as-cast yields null for any other option type, so every rule below is skipped
            // without raising an exception.
            NY2Option option = this.Project.Option as NY2Option;
            if (option != null)
            {
                NY2CARule.OPTION_AlarmSnooze_Rule(base.Project, option);
                NY2CARule.OPTION_AlarmSnooze_Key_Rule(base.Project, option);
                NY2CARule.OPTION_ModeSwitch_Rule(base.Project, option);
                NY2CARule.OPTION_ModeSwitch_Key_Rule(base.Project, option);
                NY2CARule.OPTION_MotorRecover_Rule(base.Project, option);
                NY2CARule.OPTION_MotorRecover_OutputPin_Rule(option);
                NY2CARule.OPTION_MotorRecover_InputPin_Rule(base.Project, option);
                // This option set leaves out OPTION_MatrixCombination_Rule and
                // OPTION_InternalFeedback_Rule, which the mode-switch and motor-recover handlers
                // call.
                NY2CARule.OPTION_Toggle_Rule(base.Project, option);
                NY2CARule.OPTION_EdgeLoop_Rule(base.Project, option);
                NY2CARule.OPTION_Toggle_Key_Rule(base.Project, option);
                NY2CARule.OPTION_VoiceSelect_Rule(base.Project, option);
                NY2CARule.OPTION_InternalFeedback_Key_Rule(base.Project, option);
                // Each element's Value is taken from Pins, and only the values that are NY2Pin
                // instances are processed.
                foreach (NY2Pin pin in from localPin in (from localPin in this.Project.Pins select localPin.Value)
                    where localPin is NY2Pin
                    select localPin)
                {
                    NY2CARule.PIN_PinIOMode_Rule(option, pin);
                    NY2CARule.PIN_OutputType_Rule(option, pin);
                    NY2CARule.PIN_ConnectedType_Rule(option, pin);
                    NY2CARule.SENTENCE_SentenceRange_Rule(option, pin);
                    NY2CARule.SENTENCE_Matrix_SentenceRange_Rule(option, pin);
                    NY2CARule.OutputSignal_Rule(option, pin);
                    foreach (NY2Step step in from sentences in new Option_Sentence[] { this.Project.Sentences, this.Project.Sentences_Page2 }
                        from sentence in sentences.Items
                        select new
                        {
                            sentences = sentences,
                            sentence = sentence
                        } into e
                        from step in e.sentence.Value
                        select step)
                    {
                        // The last argument is true only when the first internal feedback switch
                        // is ON and the pin is IO2, or the second switch is ON and the pin is IO4.
                        // For example, IO4 with only the first switch ON gives false.
                        GlobalRule.ModifyOutputSignalList(this.Project.Chip.ICSeries, step, pin, ((option.InternalFeedback.Value == SwitchType.ON) && (pin.PinType == PinType.IO2)) || ((option.InternalFeedback_2nd.Value == SwitchType.ON) && (pin.PinType == PinType.IO4)));
                        // An input pin, or an output pin that the matrix combination counts as IO3
                        // or IO4, has its signal in this step forced to None unless
                        // OutputSignalEnabled2 is true. Because this runs after
                        // ModifyOutputSignalList, this assignment overrides whatever that call
                        // set.
                        if ((pin.IO.Value == PinIoModeType.Input) || ((pin.IO.Value == PinIoModeType.Output) && (NY2CARule.Is_MatrixCombination_IO3(option, pin.PinType) || NY2CARule.Is_MatrixCombination_IO4(option, pin.PinType))))
                        {
                            if (!pin.OutputSignalEnabled2)
                            {
                                step.OutputSignal[pin.PinType].Value = StepOutputSignalType.None;
                            }
                        }
                    }
                }
            }
        }
    }
}
