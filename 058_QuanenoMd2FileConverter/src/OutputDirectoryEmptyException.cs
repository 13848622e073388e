/*
 * Exception type that adds no state; its three constructors pass nothing, a message, or a message
 * and inner exception straight to Exception, so handlers tell it apart only by type.
 */
using System;

namespace Quaneno.Md2FileConverter
{
    class OutputDirectoryEmptyException : Exception
    {
        public OutputDirectoryEmptyException()
            : base()
        {

        }
        public OutputDirectoryEmptyException(string message)
            : base(message)
        {

        }
        public OutputDirectoryEmptyException(string message, Exception innerException)
            : base(message, innerException)
        {

        }
    }
}
