/*
 * An internal exception type that adds no members to Exception. Its three constructors forward
 * nothing, a message, or a message and an inner exception to the base class.
 */
using System;

namespace Quaneno.MIDIConverter
{
    internal class OutputDirectoryInvalidException : Exception
    {
        public OutputDirectoryInvalidException()
            : base()
        {
        }

        public OutputDirectoryInvalidException(String message)
            : base(message)
        {
        }

        public OutputDirectoryInvalidException(String message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
