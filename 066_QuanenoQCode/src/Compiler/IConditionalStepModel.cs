/*
 * Gives a conditional step the name of its path when the condition is true.
 */
namespace Quaneno.QCode.Compiler
{
	internal interface IConditionalStepModel
	{
		NameModel TruePath { get; }
	}
}
