using System;
using System.IO;

namespace Quaneno.QFan.Converter.Utility
{
    /// <summary>
    /// Silences console output while it lives, so the tools called meanwhile write nothing to
    /// the console; disposing it gives the output back.
    /// </summary>
    class OutputSink : IDisposable
    {
        private readonly TextWriter output;
        private readonly TextWriter error;

        public OutputSink()
        {
            this.output = Console.Out;
            this.error = Console.Error;
            Console.SetOut(TextWriter.Null);
            Console.SetError(TextWriter.Null);
        }

        public void Dispose()
        {
            Console.SetOut(this.output);
            Console.SetError(this.error);
        }
    }
}
