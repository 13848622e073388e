/*
 * Declares callbacks that receive build log messages and integer progress.
 */
namespace Quaneno.QCode.Compiler
{
	public delegate void QCodeBuildLogEventHandler(string message);
	public delegate void QCodeBuildProgressEventHandler(int progress);
}
