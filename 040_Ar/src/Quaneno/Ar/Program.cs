/*
 * Sets the default culture, then forwards the arguments to the pipe service as "ar" when they hold
 * a pipe argument, else runs Runner on the console.
 */
using Miviria.Asm.Common;
using Quaneno.Core.Getopt;

namespace Quaneno.Ar
{
    class Program
    {

        static int Main(string[] args)
        { 
            CultureUtil.SetDefaultCulture();
            if (Quaneno.Assembly.ServiceClient.ContainsPipeArg(args))
            {
                return Quaneno.Assembly.ServiceClient.ExecuteOnPipeService("ar", args);
            }
            else 
            { 
                Runner zennonix = new Runner(new ConsoleMessageWriter());
                return zennonix.Run(args);
            }
        }
    }
}
