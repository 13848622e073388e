/*
 * Event data pairing a file name with the linker messages about it; Builder passes an empty name
 * for messages not tied to one object file.
 */
using System;
using System.Collections.Generic;
using Quaneno.Assembly.Linker;

namespace Quaneno.Assembly.Manager
{
    public class LinkerMessageArgs : EventArgs
    {
        internal LinkerMessageArgs(string filename, IList<LinkerMessage> message)
        {
            FileName = filename;
            Message = message;
        }

        public string FileName { get; private set; }

        public IList<LinkerMessage> Message { get; private set; }
    }
}
