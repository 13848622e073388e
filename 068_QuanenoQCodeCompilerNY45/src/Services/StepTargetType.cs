/*
 * Lists the kinds of step target, with explicit values not declared in numeric order; Unknown is
 * zero, so it is the enum's default value.
 */
namespace Quaneno.QCode.Compiler.NY45.Services
{
	internal enum StepTargetType
	{
		Unknown = 0,

		MelodyMarkState = 6,
		WaveMarkState = 13,
		ActionMarkState = 1,
		NoteOnState = 7,
		PathFg = 10,
		PathBg = 9,
		Sentence = 11,
		Subroutine = 12,
		Macro = 5,
		Label = 4,
		InputState = 3,
		OutputState = 8,
		Asm = 2
	}
}
