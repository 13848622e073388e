/*
 * Exception that carries no message, code or location, only its type.
 */
using System;

namespace Quaneno.Assembly.Asm.NY45.Exceptions
{
    internal class ExitmException : Exception
    {
        public ExitmException()
        {
        }
    }
}
