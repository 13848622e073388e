/*
 * Error form of the assembler message: it has ERROR severity, a listing line prefixed with
 * [Error], and a ToString that puts the decimal code before the base text and its locations.
 */
namespace Quaneno.Assembly.Asm.Messages
{
    internal class AsmError : AbstractAsmMsg
    {
        private readonly MessageCode _code;

        public AsmError(MessageCode code, params object[] messageParams)
            : base(code, messageParams)
        {
            _code = code;
        }
        
        public override AsmMsgSeverity Severity
        {
            get { return AsmMsgSeverity.ERROR; }
        }

        public override string ListingMessage
        {
            get { return string.Format("[Error] {0}", Message); }
        }

        public override string ToString()
        {
            return string.Format("[Error {0:D}] {1}", _code, base.ToString());
        }
    }
}
