/*
 * Exposes the program currently being built to its holders.
 */
namespace Quaneno.QCode.Compiler
{
	internal interface IBuildEnvironment
	{
		IQCodeProgram CurrentProgram { get; }
	}
}
