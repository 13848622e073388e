/*
 * A step with start, end and increment operands and one nested step.
 */
namespace Quaneno.QCode.Compiler
{
	internal interface IForStep : IQCodeStep
	{
		Operand Start { get; }
		Operand End { get; }
		Operand Increment { get; }
		IQCodeStep Step { get; }
	}
}
