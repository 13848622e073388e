namespace Quaneno.QSpeech.Core.Rules.NY3
{
    using Quaneno.Bin.Core.Options;

    internal class NY3PERule_ModifyRecommedIC : IRule
    {
        protected QSpeechProject Project { get; }

        public NY3PERule_ModifyRecommedIC(QSpeechProject project)
        {
            this.Project = project;
        }

        public void Excuse()
        {
            var option = (NY3Option)this.Project.Option;
            // With OKY2 on, the recommended IC is NY3P92612C; otherwise it is NY3P62612C.
            this.Project.Chip.RecommedIC = option.Oky2Select.Value == SwitchType.On ? ICBody.NY3P92612C : ICBody.NY3P62612C;
            // Both ROM-size figures are cleared to zero together.
            this.Project.Chip.RecommedIC_RomSize = this.Project.Chip.RomSize_EV = 0;
        }
    }
}
