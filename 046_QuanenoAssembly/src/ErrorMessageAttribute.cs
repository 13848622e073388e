/*
 * Attaches a message text to a field, such as an enum member, through its constructor argument.
 */
using System;

namespace Quaneno.Assembly
{
    [AttributeUsage(AttributeTargets.Field)]
    internal class ErrorMessageAttribute : Attribute
    {
        public readonly string Message;

        public ErrorMessageAttribute(string message)
        {
            Message = message;
        }
    }
}
