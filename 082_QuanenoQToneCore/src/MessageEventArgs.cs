/*
 * Carries a message of any type plus a flag marking it as an error; the flag defaults to true, and
 * both are fixed after construction.
 */
using System;

namespace Quaneno.QTone.Core
{
    public class MessageEventArgs<T> : EventArgs
    {
        public MessageEventArgs(T message, bool isErrorMessage = true)
        {
            this.Message = message;
            this.IsErrorMessage = isErrorMessage;
        }

        public T Message { private set; get; }
        public bool IsErrorMessage { get; } = true;
    }
}
