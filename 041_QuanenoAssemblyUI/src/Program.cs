/*
 * Entry point: sets the default culture, forwards the arguments to a pipe service when they ask
 * for one, otherwise runs a console-reporting Runner.
 */
using System;
using Quaneno.Core.Getopt;

namespace Quaneno.Assembly.UI
{
	internal class Program
	{
		[STAThread]
		public static int Main(string[] args)
		{
			Miviria.Asm.Common.CultureUtil.SetDefaultCulture();

			if (ServiceClient.ContainsPipeArg(args))
				return ServiceClient.ExecuteOnPipeService("zennonix", args);
			
            var runner = new Runner(new ConsoleMessageWriter());
			return runner.Run(args);
		}
	}
}
