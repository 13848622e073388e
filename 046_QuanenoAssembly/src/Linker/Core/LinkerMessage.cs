/*
 * Pairs a linker error id with its text; ToString prints both after a "LINK" prefix, separated by
 * spaces.
 */
using System;

namespace Quaneno.Assembly.Linker.Core
{
    public class LinkerMessage
    {
        public LinkErrorId Id { get; private set; }

        public string Message { get; private set; }

        public LinkerMessage(LinkErrorId id, String msg)
        {
            Id = id;
            Message = msg;
        }

        public override string ToString()
        {
            return string.Format("LINK {0} {1}", Id, Message);
        }
    }
}
