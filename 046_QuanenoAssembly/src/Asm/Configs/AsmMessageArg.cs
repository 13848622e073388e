/*
 * Wraps an assembler message as event arguments so it can be raised through
 * EventHandler<AsmMessageArg>. Every member reads through to the wrapped message, so the argument
 * shows whatever that message holds at the moment it is read.
 */
using System;
using System.Collections.Generic;
using Quaneno.Assembly.Asm.Messages;

namespace Quaneno.Assembly.Asm.Configs
{
    public class AsmMessageArg : EventArgs, IAsmMessage
    {
        private readonly IAsmMessage _msg;

        internal AsmMessageArg(IAsmMessage msg)
        {
            _msg = msg;
        }

        public AsmMsgSeverity Severity
        {
            get { return _msg.Severity; }
        }

        public MessageCode Code
        {
            get { return _msg.Code; }
        }

        public string Message
        {
            get { return _msg.Message; }
        }

        public IList<LineNumber> Locations
        {
            get { return _msg.Locations; }
        }

        /// <summary>
        /// Implemented explicitly, so this method is reachable only through an IAsmMessage
        /// reference.
        /// </summary>
        string IAsmMessage.GetOneLineMessage()
        {
            return _msg.GetOneLineMessage();
        }

        public string ListingMessage
        {
            get { return _msg.ListingMessage; }
        }

        public override string ToString()
        {
            return _msg.ToString();
        }
    }
}
