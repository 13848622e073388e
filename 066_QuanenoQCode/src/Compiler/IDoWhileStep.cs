/*
 * A step that holds one nested step as its body.
 */
namespace Quaneno.QCode.Compiler
{
	internal interface IDoWhileStep : IQCodeStep
	{
		IQCodeStep Step { get; }
	}
}
