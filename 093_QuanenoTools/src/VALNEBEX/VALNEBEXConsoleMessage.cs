/*
 * Event data holding one VALNEBEX console message text, fixed at construction.
 */
using System;

namespace Quaneno.Tools.VALNEBEX
{
    public class VALNEBEXConsoleMessage : EventArgs
    {
        public VALNEBEXConsoleMessage(string msgText)
        {
            MsgText = msgText;
        }

        public string MsgText { get; }
    }
}
