/*
 * Emits bytes through the shared data-byte statement, passing the parsed expression list and
 * naming the directive ".byte".
 */
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.Statements;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TelteNixDataByteStatement : DataByteStatement
    {
        public TelteNixDataByteStatement(ISrcLoc srcLoc, ExprListNode expressions)
            : base(srcLoc, expressions.ExprList)
        {
        }

        protected override string GetCommandString()
        {
            return ".byte";
        }
    }
}
