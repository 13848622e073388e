/*
 * When a step's section changes, rebuilds that step's output-signal list for every NY3 pin and
 * then adjusts the step's signal for each pin through the shared NY3B rule.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3LARule_StepSectionChanged:AbstractStepRule<NY3Section>
    {
        public NY3LARule_StepSectionChanged(QSpeechProject project)
            : base(project) { }

        public override void Excuse()
        {
            foreach (KeyValuePair<PinType, NY3Pin> kvp in OptionFactory.GetPins<NY3Pin>(this.Project.Pins))
            {
                NY3LARule.GetOutputSignalList(this.Step, kvp.Value);
                GlobalRule_NY3B.ModifyOutputSignal(this.Step, kvp.Key);
            }
        }
    }
}
