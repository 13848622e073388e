/*
 * Holds the argument array with a cursor that starts before the first element. Callers check
 * HasNext before Peek or Next, which otherwise index past the end and throw
 * IndexOutOfRangeException.
 */
using System;

namespace Quaneno.Core.Getopt.details
{
    internal class ArgumentString
    {
        public int CurrentIndex = -1;
        private string[] args;

        public ArgumentString(string[] args)
        {
            this.args = args;
        }

        public String Peek()
        {
            return args[CurrentIndex + 1];
        }

        public String Next()
        {
            CurrentIndex++;
            return args[CurrentIndex];
        }

        public bool HasNext()
        {
            return (CurrentIndex + 1) < args.Length;
        }
    }
}
