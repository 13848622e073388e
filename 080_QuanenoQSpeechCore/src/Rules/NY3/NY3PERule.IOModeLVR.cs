/*
 * Two NY3PE rule handlers. One re-applies a pin's dependent settings after its IO mode changes,
 * and the other re-applies the LVR voltage rule when LVR is switched. The IO mode handler runs the
 * pin-level rules first, then the project-wide rules, then updates that pin's output signal on
 * each StepTable1 step.
 */
using Quaneno.Audio.Encode.NY3;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using static Quaneno.QSpeech.Core.Rules.NY3.NY3PERule;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3PERule_IOModeChanged : AbstractPinRule<PinIoModeType>
    {

        public NY3PERule_IOModeChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3Option option = (NY3Option)Project.Option;
            // Does nothing when OptionFactory.TryGetPin finds no NY3Pin for Pin.
            if (!OptionFactory.TryGetPin(Project.Pins, Pin, out NY3Pin currentPin)) return;

            //各個PIN的OutputSignal
            PIN_OutputSignalRule(option, currentPin);

            //各個PIN的PinSinkCurrent
            PIN_SinkCurrentRule(currentPin);

            //各個PIN的輸出類型
            PIN_OutputTypeRule(currentPin, Project);

            //各個PIN內偵測輸入TYPE
            PIN_InputTypeRule(currentPin, option);

            //各個PIN的RE與TG功能
            PIN_TriggerFunctionRule(currentPin, option);

            //各個PIN的防干擾消除時間
            PIN_DebounceRule(currentPin, option);

            //各個PIN的觸發模式
            PIN_TriggerModeRule(currentPin, option);

            //各個PIN的RE功能
            PIN_ResetOnOffRule(Project, PinType.OKY1);

            //各個PIN的聲音範圍
            SENTENCE_PIN_RangeRule(Pin, Project);

            //交替選項的影響
            OPTION_ToggleOnOffRule(Project);

            //OneWire
            OPTION_OneWireRule(Project);

            //當IO1，IO2設為IO模式且聲音播放中，此聲音播放功能之所有聲音結束信號皆設為OFF 時，聲音自動結束)
            SentenceRule(Project);

            //Sentence Step IOMode <-> Output
            foreach (var step in Project.Sentences[StepTableType.StepTable1])
            {
                GlobalRule_NY3B.ModifyOutputSignalList_1(Project.Chip.ICSeries, step, currentPin);
                // Each step's entry for this pin follows the pin's OutputSignalEnabled. A disabled
                // entry is reset to None, so it never keeps a signal value.
                step.OutputSignal[Pin].Enabled = currentPin.OutputSignalEnabled;
                if (!step.OutputSignal[Pin].Enabled)
                {
                    step.OutputSignal[Pin].Value = StepOutputSignalType.None;
                }
            }
        }
    }

    internal class NY3PERule_LVRChanged : AbstractRule<SwitchType>
    {
        public NY3PERule_LVRChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3Option option = (NY3Option)Project.Option;

            //IC LVR Voltage影響
            OPTION_LVRVoltageRule(option);
        }
    }
}
