/*
 * Updates every main-table step after a pin's output type changes. The old and new output types
 * are mapped to output-signal values for the chip's IC series. The pin's connected-type rule then
 * runs, and each step's signal list for the pin is rebuilt. A step keeps its signal unless it
 * still holds the old type's signal or a value outside the list. In that case it takes the new
 * type's signal, and falls back to None if that is also absent from the list.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    /// 修改 Pin 的 PinOutput 屬性規則
    /// </summary>
    class NY2DARule_PIN_PinOutputType_Changed : AbstractPinRule<PinOutputType>
    {
        public NY2DARule_PIN_PinOutputType_Changed(QToneProject project)
            : base(project)
        {
        }
        
        public override void Excuse()
        {
            var exOutputSignalType = OptionFactory.GetOutputSignal(Project.Chip.ICSeries, ExValue);
            var nwOutputSignalType = OptionFactory.GetOutputSignal(Project.Chip.ICSeries, Value);

            var option = Project.Option as NY2Option;
            var pin = Project.Pins.ContainsKey(Pin) ? Project.Pins[Pin] as NY2Pin : null;
            if (option == null || pin == null)
            {
                return;
            }

            NY2DARule.PIN_ConnectedType_Rule(option, pin);
            foreach (var step in Project.Sentences[StepTableType.Main])
            {
                var localPin = Project.Pins.ContainsKey(Pin) ? (NY2Pin)Project.Pins[Pin] : null;
                if (localPin != null)
                {
                    // The final flag is true only for pin B while internal feedback is Off.
                    GlobalRule.ModifyOutputSignalList(Project.Chip.ICSeries, step, localPin, option.InternalFeedback.Value == SwitchType.Off && Pin == PinType.B);
                }

                if (step.OutputSignal[Pin].Value == exOutputSignalType || !step.OutputSignal[Pin].List.ContainsKey(step.OutputSignal[Pin].Value))
                {
                    step.OutputSignal[Pin].Value = nwOutputSignalType;
                }
                if (!step.OutputSignal[Pin].List.ContainsKey(step.OutputSignal[Pin].Value))
                {
                    step.OutputSignal[Pin].Value = StepOutputSignalType.None;
                }
            }
        }
    }
}
