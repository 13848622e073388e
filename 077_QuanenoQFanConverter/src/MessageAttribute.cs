/*
 * Attribute pairing a Lang value with a message string, both fixed at construction and read-only
 * afterwards.
 */
using System;

namespace Quaneno.QFan.Converter
{
    internal class MessageAttribute : Attribute
    {
        public Lang Lang { get; private set; }
        public string Message { get; private set; }
        public MessageAttribute(Lang lang, string message)
        {
            this.Lang = lang;
            this.Message = message;
        }
    }
}
