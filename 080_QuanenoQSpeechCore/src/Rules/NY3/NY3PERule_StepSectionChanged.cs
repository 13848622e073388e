namespace Quaneno.QSpeech.Core.Rules.NY3
{
    using Quaneno.QSpeech.Core.Factory;

    /// <summary>
    /// A step's section changed: each pin's output signal list for that step is rebuilt and its
    /// value adjusted, then the ROM total is recomputed.
    /// </summary>
    internal class NY3PERule_StepSectionChanged : AbstractStepRule<NY3Section>
    {
        public NY3PERule_StepSectionChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            foreach (var pin in OptionFactory.GetPins<NY3Pin>(this.Project.Pins))
            {
                GlobalRule_NY3B.ModifyOutputSignalList_1(this.Project.Chip.ICSeries, this.Step, pin.Value);
                GlobalRule_NY3B.ModifyOutputSignal(this.Step, pin.Key);
            }
            this.Project.CaculateTotalRomSize();
        }
    }
}
