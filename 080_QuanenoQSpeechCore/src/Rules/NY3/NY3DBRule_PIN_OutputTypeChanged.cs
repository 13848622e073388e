/*
 * Runs when a pin's output type changes. It re-applies the sink-current rule to that pin. It then
 * walks every step in both sentence tables, rebuilding the step's output-signal choices for the
 * pin and moving the step's signal to the new type where needed. The old and new types are
 * converted from PinOutputType to StepOutputSignalType by enum member name.
 */
using Quaneno.Bin.Core.Options;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3DBRule_PIN_OutputTypeChanged : AbstractPinRule<PinOutputType>
    {
        public NY3DBRule_PIN_OutputTypeChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // Nothing is done unless the rule's Pin resolves to an NY3Pin in the project's pins.
            if (Factory.OptionFactory.TryGetPin<NY3Pin>(Project.Pins, Pin, out NY3Pin pin) == false)
            {
                return;
            }

            NY3DBRule.PIN_SinkCurrentRule(pin);

            // Enum.Parse matches by name, so every PinOutputType name reaching this rule must also
            // exist in StepOutputSignalType, or it throws.
            StepOutputSignalType ex = (StepOutputSignalType)Enum.Parse(typeof(StepOutputSignalType), $"{ExValue}");
            StepOutputSignalType value = (StepOutputSignalType)Enum.Parse(typeof(StepOutputSignalType), $"{Value}");
            // The first sentence table and the page-2 table each get the same old-to-new mapping.
            ModifyStepTableOutputSignal(Project.Sentences, ex, value);
            ModifyStepTableOutputSignal(Project.Sentences_Page2, ex, value);


        }
        private void ModifyStepTableOutputSignal(Option_Sentence sentence, StepOutputSignalType ex, StepOutputSignalType value)
        {
            foreach (var step in sentence.Items.SelectMany(kvp => kvp.Value))
            {
                if (Factory.OptionFactory.TryGetPin<NY3Pin>(Project.Pins, Pin, out NY3Pin option_stepPin) == false)
                {
                    continue;
                }

                // The mode-switch input pin builds its list with variant 1; every other pin uses
                // variant 2.
                if (Pin == PinType.P6P7_MODE_SWITCH_INPUT)
                {
                    GlobalRule_NY3B.ModifyOutputSignalList_1(Project.Chip.ICSeries, step, option_stepPin);

                }
                else
                {
                    GlobalRule_NY3B.ModifyOutputSignalList_2(Project.Chip.ICSeries, step, option_stepPin);
                }

                // The list is rebuilt first so the check tests the new list. A step is moved to
                // the new type if it held the old type or its current value is no longer offered.
                if (step.OutputSignal[Pin].Value == ex || step.OutputSignal[Pin].List.ContainsKey(step.OutputSignal[Pin].Value) == false)
                {
                    step.OutputSignal[Pin].Value = value;
                }
            }
        }

    }
}
