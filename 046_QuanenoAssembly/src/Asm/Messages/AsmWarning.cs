/*
 * Warning form of the assembler message, with WARNING severity and a [Warning] prefix in both the
 * listing text and the ToString text.
 */
namespace Quaneno.Assembly.Asm.Messages
{
    internal class AsmWarning : AbstractAsmMsg
    {
        private readonly MessageCode _msgcode;

        public AsmWarning(MessageCode msgcode, params object[] msg)
            : base(msgcode, msg)
        {
            _msgcode = msgcode;
        }

        /// <summary>
        /// Takes the code, text and arguments of any message, so an error can be reported as a
        /// warning.
        /// </summary>
        public AsmWarning(IAsmMessage other)
            : base(other)
        {
        }

        public override AsmMsgSeverity Severity
        {
            get { return AsmMsgSeverity.WARNING; }
        }

        public override string ListingMessage
        {
            get { return string.Format("[Warning] {0}", Message); }
        }

        public override string ToString()
        {
            return string.Format("[Warning {0:D}] {1}", _msgcode, base.ToString());
        }
    }
}
