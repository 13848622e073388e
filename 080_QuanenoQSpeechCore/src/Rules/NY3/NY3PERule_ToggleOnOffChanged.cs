namespace Quaneno.QSpeech.Core.Rules.NY3
{
    using Quaneno.Bin.Core.Options;

    /// <summary>
    /// The toggle key is settled before the one-wire rule runs.
    /// </summary>
    internal class NY3PERule_ToggleOnOffChanged : AbstractRule<SwitchType>
    {
        public NY3PERule_ToggleOnOffChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3PERule.OPTION_ToggleOnOffKeyRule(this.Project);
            NY3PERule.OPTION_OneWireRule(this.Project);
        }
    }
}
