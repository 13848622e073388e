
/*
 * Looks up the chip ROM size for the newly chosen IC body in the ROM table, stores it on the chip,
 * then recalculates the project's total ROM size.
 */
namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3LARule_ICBodyChanged : AbstractRule<ICBody>
    {        
        public NY3LARule_ICBodyChanged(QSpeechProject project)
            : base(project) { }

        public override void Excuse()
        {
            this.Project.Chip.RomSize = NY3LARule.ROMS.GetROMSize(Value, true);
            if (this.Project.Chip != null)
            {
                this.Project.CaculateTotalRomSize();
            }
        }
    }
}
