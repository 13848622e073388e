using System;

namespace Quaneno.Logger
{
	/// <summary>
	/// A simple logger implementation that logs to the console
	/// </summary>
	class ConsoleLogger : Logger
	{
		/// <summary>
		/// Each message becomes one console line; the Logger base class decides when Output is
		/// called.
		/// </summary>
		protected override void Output(string message) => Console.WriteLine(message);
	}
}
