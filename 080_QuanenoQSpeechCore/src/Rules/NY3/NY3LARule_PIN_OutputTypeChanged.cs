/*
 * When a pin's output type changes, re-runs the pin's output-current rule. It then carries the
 * change into the main step table by replacing the old type's signal with the new one.
 */
using System;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3LARule_PIN_OutputTypeChanged:AbstractPinRule<PinOutputType>
    {
        public NY3LARule_PIN_OutputTypeChanged(QSpeechProject project)
            : base(project) { }

        public override void Excuse()
        {
            NY3Pin pin = null;
            if (!OptionFactory.TryGetPin(this.Project.Pins, Pin, out pin))
            {
                return;
            }
            NY3LARule.PIN_OutputCurrentRule(pin);
            // Output types are converted to step signals by name, so each PinOutputType name must
            // also exist in StepOutputSignalType; otherwise Enum.Parse throws ArgumentException.
            var oldValue = (StepOutputSignalType)Enum.Parse(typeof(StepOutputSignalType), string.Format("{0}", ExValue));
            var newValue = (StepOutputSignalType)Enum.Parse(typeof(StepOutputSignalType), string.Format("{0}", Value));
            foreach (var nyStep in this.Project.Sentences[StepTableType.Main])
            {
                NY3LARule.GetOutputSignalList(nyStep, pin);
                // A step's signal is remapped if it held the old type or is no longer in the
                // rebuilt list for this pin. A step set to None keeps None.
                if (nyStep.OutputSignal[Pin].Value == oldValue || !nyStep.OutputSignal[Pin].List.ContainsKey(nyStep.OutputSignal[Pin].Value))
                {
                    if (nyStep.OutputSignal[Pin].Value != StepOutputSignalType.None)
                    {
                        nyStep.OutputSignal[Pin].Value = newValue;
                    }                
                }
            }
        }
    }
}
