/*
 * Chained constructors set the severity, then optionally the message text, then the file path.
 * Only FilePath stays settable and it defaults to empty, while the first constructor leaves
 * Message null.
 */
using Quaneno.Action;
using System;

namespace Quaneno.ActionConverter.Action
{
    public class SignalMessage : IMessage
    {
        public string Message { get; }
        public Severity Severity { get; }
        public string FilePath { get; set; } = string.Empty;
        public SignalMessage(Severity serverity)
        {
            this.Severity = serverity;
        }
        public SignalMessage(Severity serverity, string message) : this(serverity)
        {
            this.Message = message;
        }
        public SignalMessage(Severity serverity, string fileName, string message) : this(serverity, message)
        {
            this.FilePath = fileName;
        }
    }
}
