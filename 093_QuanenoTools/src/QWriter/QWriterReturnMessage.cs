/*
 * Holds one error text from the writer tool. GetConsoleText prefixes "error: ", the form
 * QWriterConsoleParser reads back into the same single-line message.
 */
using System;

namespace Quaneno.Tools.QWriter
{
    public sealed class QWriterReturnMessage : EventArgs, IConsoleMessage
    {
        internal string Message { get; set; }

        internal QWriterReturnMessage(string message)
        {
            Message = message;
        }

        public string GetConsoleText()
        {
            return "error: " + Message;
        }

        public override string ToString()
        {
            return GetConsoleText();
        }
    }
}
