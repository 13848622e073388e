/*
 * An internal exception type that adds no members to Exception. Its three constructors pass
 * nothing, a message, or a message and an inner exception straight to the base class.
 */
using System;

namespace Quaneno.MIDIConverter
{
    internal class OutputDirectoryEmptyException : Exception
    {

        public OutputDirectoryEmptyException()
            : base()
        {
        }

        public OutputDirectoryEmptyException(String message)
            : base(message)
        {
        }

        public OutputDirectoryEmptyException(String message, Exception innerException)
            : base(message, innerException)
        {
        }


    }
}
