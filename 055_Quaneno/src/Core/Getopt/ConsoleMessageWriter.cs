/*
 * Sends each line the command-line parser reports to standard output through Console.WriteLine.
 */
using System;

namespace Quaneno.Core.Getopt
{
    public class ConsoleMessageWriter : IMessageWriter
    {
        #region IMessageWriter 成員

        public void WriteLine(string text)
        {
            Console.WriteLine(text);
        }

        #endregion IMessageWriter 成員
    }
}
