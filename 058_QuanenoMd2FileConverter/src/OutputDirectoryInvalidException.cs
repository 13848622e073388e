/*
 * Carries no data of its own: each constructor hands its optional message and inner exception to
 * the Exception base unchanged, leaving the type itself as the only distinguishing information.
 */
using System;

namespace Quaneno.Md2FileConverter
{
    class OutputDirectoryInvalidException : Exception
    {
        public OutputDirectoryInvalidException()
            : base()
        {

        }
        public OutputDirectoryInvalidException(string message)
            : base(message)
        {

        }
        public OutputDirectoryInvalidException(string message, Exception innerException)
            : base(message, innerException)
        {

        }
    }
}
