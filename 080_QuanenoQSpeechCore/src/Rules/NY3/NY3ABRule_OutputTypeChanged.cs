/*
 * When a pin's output type changes, the LSB steps switch to the new type if they used the old
 * type, or if their signal is no longer offered once their list is refreshed. Both types are
 * converted to step signal values by name, so Enum.Parse throws when StepOutputSignalType has no
 * member of that name.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3ABRule_OutputTypeChanged : AbstractPinRule<PinOutputType>
    {
        public NY3ABRule_OutputTypeChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            StepOutputSignalType exV = (StepOutputSignalType)Enum.Parse(typeof(StepOutputSignalType), ExValue.ToString());
            StepOutputSignalType changeV = (StepOutputSignalType)Enum.Parse(typeof(StepOutputSignalType), Value.ToString());

            foreach (NY3Step step in Project.Sentences[StepTableType.LSB])
            {
                if (OptionFactory.TryGetPin(Project.Pins, Pin, out NY3Pin pin))
                {
                    GlobalRule_NY3B.ModifyOutputSignalList_1(Project.Chip.ICSeries, step, pin);
                }
                if (step.OutputSignal[Pin].Value == exV || !step.OutputSignal[Pin].List.ContainsKey(step.OutputSignal[Pin].Value))
                {
                    step.OutputSignal[Pin].Value = changeV;
                }
            }
        }
    }
}
