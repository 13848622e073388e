/*
 * Represents a macro argument whose expression could not be evaluated, and replays the stored
 * error until Fix supplies a value.
 */
using Quaneno.Assembly.Asm.Expressions;
using Quaneno.Assembly.Asm.Messages;
namespace Quaneno.Assembly.Asm.Symbols
{
    internal class MacroParameterFail : MacroParameter
    {
        private readonly IExpression _expr;

        public MacroParameterFail(ISrcLoc srcLoc, string name, IExpression expr, string outterSymName,
            IAsmMessageImpl errorData)
            : base(srcLoc, name)
        {
            _expr = expr;
            ErrorData = errorData;
            StillFail = true;
            SymName = outterSymName;
        }

        public string SymName { get; private set; }

        public IAsmMessageImpl ErrorData { get; private set; }

        public bool StillFail { get; private set; }

        /// <summary>
        /// While unfixed, each evaluation reports the saved message code and arguments, with the
        /// outer symbol name as the string result. After Fix it behaves like an ordinary parameter.
        /// </summary>
        public override EvalResult Evaluate()
        {
            if (StillFail)
            {
                var result = new EvalResult();
                result.SetMessage(ErrorData.Code, ErrorData.Args);
                result.ResultAsString = SymName;
                return result;
            }
                
            return base.Evaluate();
        }

        public override string ToString()
        {
            return _expr.ToListingString();
        }

        /// <summary>
        /// When the outside symbol is itself a failed parameter, the same value is pushed down to
        /// it, so a chain of them is fixed in one call.
        /// </summary>
        public void Fix(AsmNumber value, ISymbol extSymbol)
        {
            Value = value;
            ExtSymbol = extSymbol;
            StillFail = false;

            var macroParameterFail = ExtSymbol as MacroParameterFail;
            if (macroParameterFail != null)
            {
                macroParameterFail.Fix(value, macroParameterFail.ExtSymbol);
            }
        }
    }
}
