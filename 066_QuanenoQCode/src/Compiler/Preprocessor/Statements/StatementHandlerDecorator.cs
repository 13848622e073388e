/*
 * Base of a chain of preprocessor line handlers. Process tries this handler's Execute and, when it
 * returns false, hands the line to the target.
 */
using System;
namespace Quaneno.QCode.Compiler.Preprocessor.Statements
{
    using QCode.Compiler;

    abstract class StatementHandlerDecorator : IStatementHandler
    {
        private IStatementHandler target;

        public StatementHandlerDecorator Append(StatementHandlerDecorator other)
        {
            // a.Append(b) makes b fall back to a on a miss and returns b, so the last appended
            // handler is tried first.
            other.target = this;
            return other;
        }

        public void Process(ITextOutput output,IErrorCollect ec, string lineText)
        {
            if (Execute(output,ec, ref lineText))
                return;

            if (target == null)
                throw new Exception("not found command handler");

            target.Process(output,ec, lineText);
        }

        protected abstract bool Execute(ITextOutput output,IErrorCollect ec, ref string lineText);

    }
}
