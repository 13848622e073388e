/*
 * Event data for a parse error: where it occurred and its message.
 */
using Quaneno.Core;
using System;

namespace Quaneno.QCode.Syntax
{
    public class ParseErrorEventArgs : EventArgs
    {
        public ITextLocation Location;
        public String MessageText;
    }
}
