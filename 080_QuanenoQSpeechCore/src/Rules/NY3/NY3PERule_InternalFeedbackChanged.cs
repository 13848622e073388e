namespace Quaneno.QSpeech.Core.Rules.NY3
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.QSpeech.Core.Factory;
    using System.Linq;

    /// <summary>
    /// The internal feedback decides whether OKY1 and OKY2 take sentence ranges and which step
    /// tables are in use, and AntiNoise needs it to be Invalid.
    /// </summary>
    internal class NY3PERule_InternalFeedbackChanged : AbstractRule<InternalFeedbackType>
    {
        public NY3PERule_InternalFeedbackChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            var option = (NY3Option)this.Project.Option;
            var pins = OptionFactory.GetPins<NY3Pin>(this.Project.Pins);

            NY3PERule.OPTION_AntiNoiseDebounceRule(this.Project);

            // Ranges and output-signal flags are updated for every pin before the steps read
            // OutputSignalEnabled.
            foreach (var item in pins)
            {
                NY3PERule.SENTENCE_PIN_RangeRule(item.Key, this.Project);
                NY3PERule.PIN_OutputSignalRule(option, item.Value);
            }
            NY3PERule.SENTENCE_POP_RangeRule(this.Project);

            foreach (NY3StepTable table in this.Project.Sentences.Items.Select(item => item.Value))
            {
                foreach (NY3Step step in table)
                {
                    foreach (var item in pins)
                    {
                        GlobalRule_NY3B.ModifyOutputSignalList_1(this.Project.Chip.ICSeries, step, item.Value);
                        step.OutputSignal[item.Key].Enabled = item.Value.OutputSignalEnabled;
                        if (!step.OutputSignal[item.Key].Enabled)
                        {
                            step.OutputSignal[item.Key].Value = StepOutputSignalType.None;
                        }
                    }
                }
            }

            NY3PERule.OKYStepTableRule(this.Project);
        }
    }
}
