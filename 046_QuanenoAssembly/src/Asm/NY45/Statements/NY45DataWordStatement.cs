/*
 * DW data statement. A single string argument is replaced by one number expression per byte of its
 * UTF-8 encoding, with no byte order mark, so "é" yields two entries; other argument lists are
 * left as given.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Asm.Expressions;
using Quaneno.Assembly.Asm.Statements;

namespace Quaneno.Assembly.Asm.NY45.Statements
{
    class Ny45DataWordStatement : DataWordStatement
    {
        public Ny45DataWordStatement(ISrcLoc location, IList<IExpression> expressions)
            : base(location, expressions)
        {
            if (expressions.Count == 1 && expressions[0] is StringExpression ex)
            {
                var text = ex.Text;
                var bytes = new System.Text.UTF8Encoding(false).GetBytes(text);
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
            return "DW";
        }
    }
}
