/*
 * Shared evaluation for numeric operators with exactly two operands. Subclasses supply the
 * arithmetic in CalcNum, the listing operator, the ELF node and whether each side may be a float.
 * This class runs a fixed sequence: evaluate left, then right, compute, flag floats that are not
 * allowed, then call the CheckResult hook. The left operand is evaluated first, so its error is
 * the one returned when both sides fail.
 */
using System;


namespace Quaneno.Assembly.Asm.Expressions
{
    /// <summary> 
    /// 二元數字運算式 兩個參數( 只能有2個引數的數字演算)
	/// Binary numerical Expression 2 arguments ( can only have 2 arguments of the numeric operation) 
    /// </summary>
    abstract class AbstractNumberExpr2Op : AbstractNumberExpression
    {
        private readonly IExpression _lhs;
        private readonly IExpression _rhs;
        
        protected abstract AsmNumber CalcNum(AsmNumber lhsR, AsmNumber rhsR);
        
        /// <summary>
        /// Operands arrive right first, then left, and subclasses must pass them on in that same
        /// order.
        /// </summary>
        protected AbstractNumberExpr2Op(ISrcLoc srcLoc, IExpression rhs, IExpression lhs) : base(srcLoc)
        {
            _rhs = rhs;
            _lhs = lhs;
        }

        public sealed override EvalResult EvalAsNumber(IAssemblingContext context)
        {
            EvalResult eResultL = _lhs.EvalAsNumber(context);
            if (!eResultL.EvalOk)
            {
                return eResultL;
            }
            EvalResult eResultR = _rhs.EvalAsNumber(context);
            if (!eResultR.EvalOk)
            {
                return eResultR;
            }
            AsmNumber result;
            try
            {
                result = CalcNum(eResultL.ResultAsNumber, eResultR.ResultAsNumber);
            }
            catch (DivideByZeroException)
            {
                // A division by zero inside CalcNum becomes a result valued 0 that carries E00020,
                // so the caller gets a message and no exception.
                EvalResult zero = new EvalResult(0, null);
                zero.SetMessage(MessageCode.E00020);
                return zero;
            }
            EvalResult evalResult = new EvalResult(result, eResultL, eResultR);
            // Float checks run after CalcNum has already produced a value; a float on a side that
            // may not be one sets E11030 on the result, and the result is still returned.
            if (eResultL.ResultAsNumber.IsFloat && !LhsCanFloat())
            {
                evalResult.SetMessage(MessageCode.E11030);
            }
            if (eResultR.ResultAsNumber.IsFloat && !RhsCanFloat())
            {
                evalResult.SetMessage(MessageCode.E11030);
            }
            CheckResult(evalResult, eResultL, eResultR);
            return evalResult;
        }

        /// <summary>
        /// Hook that runs last, after the float checks, for subclasses that need to validate the
        /// combined result; the base does nothing.
        /// </summary>
        protected virtual void CheckResult(EvalResult result, EvalResult lhsR, EvalResult rhsR)
        {
        }
            
        public sealed override string ToListingString()
        {
            string op = GetOperator();
            return string.Format("{0}{1}{2}", _lhs.ToListingString(), op, _rhs.ToListingString());
        }
        
        public sealed override IElfExpr GetElfExpr(IAssemblingContext context)
        {
            IElfExpr lhsR = _lhs.GetElfExpr(context);
            IElfExpr rhsR = _rhs.GetElfExpr(context);
            // The ELF node is built even when an operand failed; Success is true only when both
            // operands succeeded.
            return new ElfExpr(CreateElfExpr(lhsR.Expr, rhsR.Expr), lhsR.Success && rhsR.Success);
        }
        
        protected abstract string GetOperator();
        
        protected abstract ElfFormat.IExpr CreateElfExpr(ElfFormat.IExpr lhsExpr, ElfFormat.IExpr rhsExpr);
        
        protected abstract bool LhsCanFloat();
        
        protected abstract bool RhsCanFloat();
    }
}
