/*
 * DB data statement. When given a single string argument, it replaces the expressions with one
 * number per byte of the string encoded with Encoding.Default, so the string is stored as
 * consecutive byte values; other argument lists are left as given.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Asm.Expressions;
using Quaneno.Assembly.Asm.Statements;

namespace Quaneno.Assembly.Asm.NY45.Statements
{
    class Ny45DataByteStatement : DataByteStatement
    {
        public Ny45DataByteStatement(ISrcLoc location, IList<IExpression> expressions)
            : base(location, expressions)
        {
            if (expressions.Count == 1 && expressions[0] is StringExpression ex)
            {
                var text = ex.Text;
                var bytes = System.Text.Encoding.Default.GetBytes(text);
                var newExprs = new IExpression[bytes.Length];
                for (var i = 0; i < bytes.Length; i++)
                {
                    newExprs[i] = new NumberExpression(Location, bytes[i]);
                }
                Exprs = newExprs;
            }
        }

        protected override string GetCommandString()
        {
            return "DB";
        }
    }
}
