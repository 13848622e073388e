/*
 * When a step's section changes, refreshes that step's output signal list and then its signal
 * value for every NY3 pin. After that it recomputes the project ROM total.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3ABRule_StepSectionChanged : AbstractStepRule<NY3Section>
    {
        public NY3ABRule_StepSectionChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            foreach (KeyValuePair<PinType, NY3Pin> keyValuePair in OptionFactory.GetPins<NY3Pin>(Project.Pins))
            {
                GlobalRule_NY3B.ModifyOutputSignalList_1(Project.Chip.ICSeries, Step, keyValuePair.Value);
                GlobalRule_NY3B.ModifyOutputSignal(Step, keyValuePair.Key);
            }
            Project.CaculateTotalRomSize();
        }
    }
}
