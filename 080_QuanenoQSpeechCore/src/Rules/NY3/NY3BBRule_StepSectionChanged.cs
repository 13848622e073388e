/*
 * After a step's section changes, each NY3 pin's output-signal list and the step's output signal
 * are updated for the step's table type, and then the project's total ROM size is recomputed.
 */
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3BBRule_StepSectionChanged : AbstractStepRule<NY3Section>
    {
        public NY3BBRule_StepSectionChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // A hard cast; a project whose option set is not an NY3Option throws
            // InvalidCastException here.
            var option = (NY3Option)Project.Option;
            foreach (var item in OptionFactory.GetPins<NY3Pin>(Project.Pins))
            {
                NY3BBRule.ModifyOutputSignalList(Step, item.Value, Step.TableType, option);
                NY3BBRule.ModifyOutputSignal(item.Value, Step, Step.TableType);
            }

            Project.CaculateTotalRomSize();
        }
    }
}
