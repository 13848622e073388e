/*
 * When a step's section changes, for every NY4 pin it rebuilds the step's output signal list and
 * then adjusts its signal using ChipFactory.QIO_SIGNAL for the project. Unlike the output-signal
 * rule, it does not skip steps with no section or a virtual path.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// 負責更動Section後的對應更新OutputSignal的Rule
    /// </summary>
    class IxbeZoRule_StepSectionChanged : AbstractStepRule<NY3Section>
    {
        public IxbeZoRule_StepSectionChanged(QSpeechProject project)
            : base(project)
        { }

        public override void Excuse()
        {
            var projectOption = (NY4Option)Project.Option;

            foreach (var pair in OptionFactory.GetPins<NY4Pin>(Project.Pins))
            {
                IxbeZoRule.ModifyStepOutputSignalList(projectOption, Step, pair.Value);
                IxbeZoRule.ModifyOutputSignal(Step, pair.Key, ChipFactory.QIO_SIGNAL(Project));
            }
        }
    }
}
