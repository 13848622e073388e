/*
 * When a pin's output type changes, reapplies the sink current rule to that pin. It then rewrites
 * step output signals across all sentence tables, moving steps that used the old type's signal
 * onto the new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// 輸出類型改變
    /// </summary>
    internal class NY3CBRule_OutputTypeChanged : AbstractPinRule<PinOutputType>
    {
        public NY3CBRule_OutputTypeChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3Pin pin;

            if (OptionFactory.TryGetPin(Project.Pins, Pin, out pin))
            {
                NY3CBRule.PIN_SinkCurrentRule(pin);
            }

            // Old and new output types are mapped to output-signal members by name; for example, a
            // change from type X to type Y maps to the signals named X and Y. Enum.Parse throws if
            // no signal member has that name.
            StepOutputSignalType oldValue = (StepOutputSignalType)Enum.Parse(typeof(StepOutputSignalType), string.Format("{0}", ExValue));
            StepOutputSignalType newValue = (StepOutputSignalType)Enum.Parse(typeof(StepOutputSignalType), string.Format("{0}", Value));
            foreach (NY3Step step in Project.Sentences.Items.SelectMany((kvp) => { return kvp.Value; }))
            {
                GlobalRule_NY3B.ModifyOutputSignalList_1(Project.Chip.ICSeries, step, pin);

                // A step is also switched when its current value is missing from its freshly
                // rebuilt list.
                if (step.OutputSignal[Pin].Value == oldValue
                    || !step.OutputSignal[Pin].List.ContainsKey(step.OutputSignal[Pin].Value))
                {
                    step.OutputSignal[Pin].Value = newValue;
                }
            }
        }
    }
}
