/*
 * Builds one file with a config and a cancellation source, and returns the result. It exposes
 * events for messages, progress, log lines and completion.
 */
using System;

namespace Quaneno.QCode.Compiler
{
	internal interface ICompiler
	{
		event Action<IBuildingResult> BuildCompleted;
		event QCodeMessageEventHandler BuildMessageAdded;
		event QCodeBuildProgressEventHandler ProgressChanged;
		event QCodeBuildLogEventHandler LogMessage;


		IBuildingResult Build (string filename, ICompileConfig config, ICancellationTokenSource cancelSource);
	}
}
