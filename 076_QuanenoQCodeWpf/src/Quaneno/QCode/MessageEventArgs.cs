using System;

namespace Quaneno.QCode
{
    /// <summary>
    /// The text a MessageEventHandler event carries.
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }
}
