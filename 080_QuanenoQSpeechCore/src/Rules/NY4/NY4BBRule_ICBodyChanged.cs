/*
 * When the IC body changes, sets both the chip's ROM size and its recommended ROM size from one
 * ROM-table lookup, then takes the program ROM size from the chip factory.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	internal class NY4BBRule_ICBodyChanged : AbstractRule<ICBody>
	{
		public NY4BBRule_ICBodyChanged(QSpeechProject project)
			: base(project)
		{
		}

		public override void Excuse()
		{
			Project.Chip.RomSize = Project.Chip.RecommedIC_RomSize = NY4BBRule.ROMS.GetROMSize(Value, true);
			Project.Chip.ProgramRomSize = ChipFactory.GetProgramROMSize(Value);
		}
	}
}
