/*
 * Sets the default culture, then either forwards the arguments to the "linker" pipe service or
 * runs them locally through a Runner, returning that path's exit code.
 */
using Quaneno.Linker;
using Quaneno.Linker.Lib;
using Quaneno.Core.Getopt;

namespace Quaneno.Linker.Cmd
{
    class Program
    {
        static int Main(string[] args)
        {
            // Runs before the branch, so both the pipe path and the local path start with this
            // culture set.
            Miviria.Asm.Common.CultureUtil.SetDefaultCulture();

            if (Quaneno.Assembly.ServiceClient.ContainsPipeArg(args))
            {
                return Quaneno.Assembly.ServiceClient.ExecuteOnPipeService("linker", args);
            }

            Runner r = new Runner(new ConsoleMessageWriter());

            return r.Run(args);
        }
    }
}
