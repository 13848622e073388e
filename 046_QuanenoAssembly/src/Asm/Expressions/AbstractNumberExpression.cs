/*
 * Base for expressions whose natural result is a number. Subclasses supply numeric evaluation,
 * expansion, listing and ELF output. This class refuses string evaluation with message E11261 and
 * derives a boolean from the number.
 */
using Quaneno.Assembly.Asm.Parser;

namespace Quaneno.Assembly.Asm.Expressions
{
    /// <summary>
	/// 數字計算表示式 
	/// Evaluate the mathematical expression 
    /// </summary>
    abstract class AbstractNumberExpression : IExpression
    {
        public abstract EvalResult EvalAsNumber(IAssemblingContext context);
        
        public abstract IExpression ExpandExpression(IAssemblingContext context);
        
        public abstract string ToListingString();
        
        public abstract IElfExpr GetElfExpr(IAssemblingContext context);
        
        protected AbstractNumberExpression(ISrcLoc srcLoc)
        {
            Location = srcLoc;
        }

        /// <summary>
        /// 字符串操作
        /// </summary>
        public EvalResult EvalAsString(IAssemblingContext context)
        {
            EvalResult result = new EvalResult();
            result.SetMessage(MessageCode.E11261);
            return result;
        }
        
        public EvalResult EvalAsBool(IAssemblingContext context)
        {
            EvalResult result = EvalAsNumber(context);
            if (!result.EvalOk)
            {
                return result;
            }
            // Only a Number strictly above zero counts as true, so 0 and negative values such as
            // -1 read as false.
            return new EvalResult(result.ResultAsNumber.Number > 0);
        }
        
        public ISrcLoc Location { get; set; }
    }
}
