/*
 * An attribute that carries a short message text and can only be constructed from within this
 * assembly.
 */
using System;
namespace Quaneno.MIDIConverter
{
    class ShortDescription:Attribute
    {
        internal ShortDescription(string message)
        {
            Message = message;
        }

        public string Message
        {
            get;private set;
        }
    }
}
