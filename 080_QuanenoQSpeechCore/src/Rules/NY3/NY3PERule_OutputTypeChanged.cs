/*
 * When a pin's output type changes, re-applies the sink-current rule and moves each step's output
 * signal for that pin from the old type to the new one.
 */
namespace Quaneno.QSpeech.Core.Rules.NY3
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.QSpeech.Core.Factory;
    using System.Linq;

    internal class NY3PERule_OutputTypeChanged : AbstractPinRule<PinOutputType>
    {
        public NY3PERule_OutputTypeChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // A pin that is not in the project is ignored.
            if (!OptionFactory.TryGetPin<NY3Pin>(this.Project.Pins, Pin, out var pin))
            {
                return;
            }

            NY3PERule.PIN_SinkCurrentRule(pin);

            // Output types map to output signals by enum name: ExValue and Value are turned into
            // text and parsed as StepOutputSignalType, so each PinOutputType name must exist there
            // too, or Enum.Parse throws.
            var oldOutputSignal = (StepOutputSignalType)System.Enum.Parse(typeof(StepOutputSignalType), $"{this.ExValue}");
            var newOutputSignal = (StepOutputSignalType)System.Enum.Parse(typeof(StepOutputSignalType), $"{this.Value}");

            foreach (NY3Step step in this.Project.Sentences.Items.SelectMany(kvp => kvp.Value))
            {
                GlobalRule_NY3B.ModifyOutputSignalList_1(this.Project.Chip.ICSeries, step, pin);
                // A step is switched when it held the old signal, or when its current value is no
                // longer in the list that ModifyOutputSignalList_1 has just rebuilt.
                if (step.OutputSignal[this.Pin].Value == oldOutputSignal ||
                    !step.OutputSignal[this.Pin].List.ContainsKey(step.OutputSignal[this.Pin].Value))
                {
                    step.OutputSignal[this.Pin].Value = newOutputSignal;
                }
            }
        }
    }
}
