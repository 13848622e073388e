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
            // With OKY2 on, the recommended IC is the DB body NY3D065B (the 5-bit builder is the DB
            // one); otherwise it is the CB body NY3C065B.
            this.Project.Chip.RecommedIC = option.Oky2Select.Value == SwitchType.On ? ICBody.NY3D065B : ICBody.NY3C065B;
            // Both ROM-size figures are cleared to zero together.
            this.Project.Chip.RecommedIC_RomSize = this.Project.Chip.RomSize_EV = 0;
        }
    }
}
