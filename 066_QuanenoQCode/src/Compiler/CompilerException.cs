/*
 * Defines the message objects the compiler reports: a serializable QCodeMessage base that captures
 * severity, location, position and text, and three subclasses that each build a display Id from
 * their enum value. The Id is a severity letter, E, W or I, followed by the enum's number padded
 * to four digits. The error and warning subclasses also keep the typed id in ErrorId or WarningId,
 * while info messages leave both at their defaults.
 */
using System;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    [Serializable]
    internal class QCodeError : QCodeMessage
    {
        internal QCodeError(ITextLocation location, string message, QCodeErrorId id)
            : base(MessageSeverity.Error, location, message)
        {
            // Enum.Format with "d" yields the decimal value as text, which is parsed back and
            // padded, so a parsed value of 12 becomes "E0012".
            Id = "E" + StringUtils.ParseInteger(Enum.Format(typeof(QCodeErrorId), id, "d"), 1024).ToString("0000");
            ErrorId = id;
        }
    }

    [Serializable]
    internal class QCodeInfo : QCodeMessage
    {
        internal QCodeInfo(ITextLocation location, string message, QCodeInfoId id)
            : base(MessageSeverity.Info, location, message)
        {
            Id = "I" + StringUtils.ParseInteger(Enum.Format(typeof(QCodeInfoId), id, "d"), 1024).ToString("0000");
        }
    }

    [Serializable]
    public class QCodeMessage
    {
        internal QCodeErrorId ErrorId;
        internal QCodeWarningId WarningId;

        protected QCodeMessage(MessageSeverity severity, ITextLocation location, string message)
        {
            Severity = severity;

            // Without a location, StartLine is -1 and Location keeps its NO_LOCATION initializer.
            if (location != null)
            {
                Location = location;
                StartLine = location.StartLine;
                StartCol = location.StartCol;
            }
            else
            {
                StartLine = -1;
                StartCol = 0;
            }

            Message = message;
        }

        public string Id { get; protected set; }
        public ITextLocation Location { get; } = Syntax.Location.NO_LOCATION;

        public string Message { get; }

        public MessageSeverity Severity { get; }

        public int StartCol { get; }

        public int StartLine { get; }

        public override string ToString()
        {
            return Severity + " " + Id + Location + ": " + Message;
        }
    }

    [Serializable]
    internal class QCodeWarning : QCodeMessage
    {
        internal QCodeWarning(ITextLocation location, string message, QCodeWarningId id)
            : base(MessageSeverity.Warning, location, message)
        {
            Id = "W" + StringUtils.ParseInteger(Enum.Format(typeof(QCodeWarningId), id, "d"), 1024).ToString("0000");
            WarningId = id;
        }
    }
}
