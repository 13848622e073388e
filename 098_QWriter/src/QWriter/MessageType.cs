/*
 * Lists three message severities and tags each with an attribute holding the same value, so code
 * that reads the attribute from an enum field can get a matching system icon.
 */
using System;
using System.Drawing;

namespace QWriter
{
    public enum MessageType
    {
        [MessageTypeAttribute(Type=MessageType.Error)]
        Error,
        [MessageTypeAttribute(Type = MessageType.Warning)]
        Warning,
        [MessageTypeAttribute(Type = MessageType.Information)]
        Information
    }

    internal class MessageTypeAttribute : Attribute
    {
        public MessageType Type { get; set; }

        public Icon SystemIcon 
        {
            get
            {
                switch (Type)
                {
                    case MessageType.Error:
                        return SystemIcons.Error;
                    case MessageType.Warning:
                        return SystemIcons.Warning;
                    case MessageType.Information:
                    // Any value outside the three named ones also falls back to the information
                    // icon.
                    default:
                        return SystemIcons.Information;
                }
            }
        }
    }
}
