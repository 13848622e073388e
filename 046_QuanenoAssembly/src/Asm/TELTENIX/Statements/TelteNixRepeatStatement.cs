/*
 * Repeats a block. The count expression is evaluated once, and the stored statements are then
 * processed in order that many times with the same stack and context.
 */
using System.Collections.Generic;

using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Parser;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TelteNixRepeatStatement : AbstractStatement
    {
        private readonly IExpression _expression;
        private readonly IList<IStatement> _statements;
 
        public TelteNixRepeatStatement(ISrcLoc location, IExpression expression, List<IStatement> statements) : base(location)
        {
            _expression = expression;
            _statements = statements;
        }

        public TelteNixRepeatStatement(ISrcLoc srcLoc, IExpression expression, StatementList statements) : base (srcLoc)
        {
            _expression = expression;
            _statements = statements.StmtList;
        }

        override public void Process(StateStack stack, IAssemblingContext context)
        {
            context.ListingWriter.Write(Location);

            if(stack.IsCurrentlyInMacroDefine)
            { stack.CurrentMacroDefineState.Macro.AddStatement(this); return; }

            var r = _expression.EvalAsNumber(context);
            if (! r.EvalOk)
            {
                // Evaluation errors are reported at the expression's own location, not the
                // statement's, and no statement in the block runs.
                context.AddMessage(_expression.Location, r.Message.Code, r.Message.Args);
                return;
            }
            int cnt = r.ResultAsNumber.Number;
            // A count of zero or less runs nothing. Example: a count of 3 with statements A and B
            // runs A, B, A, B, A, B.
            for(var i = 0; i < cnt; ++i)
            { foreach(var st in _statements) { st.Process(stack, context); } }
        }
    }
}
