/*
 * Base for expressions whose natural result is a truth value. Subclasses supply boolean
 * evaluation, ELF output, expansion and listing. This class derives the numeric reading from the
 * boolean and refuses any string reading.
 */
using System;
using Quaneno.Assembly.Asm.Parser;

namespace Quaneno.Assembly.Asm.Expressions
{
    /// <summary>
    /// Boolean操作 的 表示式
	/// Boolean operation Expression
    /// </summary>
    abstract class AbstractBoolExpression : IExpression
    {
        public abstract EvalResult EvalAsBool(IAssemblingContext context);
        
        public abstract IElfExpr GetElfExpr(IAssemblingContext context);
        
        public abstract IExpression ExpandExpression(IAssemblingContext context);
        
        public abstract string ToListingString();
        
        protected AbstractBoolExpression(ISrcLoc srcLoc)
        {
            Location = srcLoc;
        }

        public EvalResult EvalAsNumber(IAssemblingContext context)
        {
            EvalResult result = EvalAsBool(context);
            if (!result.EvalOk)
            {
                return result;
            }
            // True becomes 1 and false 0, so a condition can take part in arithmetic; a failed
            // boolean result was already returned unchanged above.
            if (result.ResultAsBool)
            {
                return new EvalResult(1, null);
            }
            return new EvalResult(0, null);
        }

        public EvalResult EvalAsString(IAssemblingContext context)
        {
            // String evaluation is never allowed for a boolean expression; the result carries only
            // message E11261.
            EvalResult result = new EvalResult();
            result.SetMessage(MessageCode.E11261);
            return result;
        }

        public ISrcLoc Location { get; set; }
    }
}
