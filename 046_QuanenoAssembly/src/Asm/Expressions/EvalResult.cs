/*
 * Carries the outcome of evaluating an expression: a number and, where relevant, a bool, a string
 * and the symbol the value came from. EvalOk is true after any value constructor. It is false
 * after the parameterless constructor or once SetMessage attaches a message, which is how callers
 * tell failure from success.
 */
using Quaneno.Assembly.Asm.Messages;
using Quaneno.Assembly.Asm.Symbols;

namespace Quaneno.Assembly.Asm.Expressions
{
    internal class EvalResult
    {
        public EvalResult(int result, ISymbol label = null)
            : this(new AsmNumber(result), label)
        {
        }

        public EvalResult(double result, ISymbol label = null)
            : this(new AsmNumber(result), label)
        {
        }

        /// <summary>
        /// The number is 0 here; only ResultAsBool carries the value.
        /// </summary>
        public EvalResult(bool result)
            : this(0)
        {
            ResultAsBool = result;
        }

        public EvalResult(string str)
            : this(0)
        {
            ResultAsString = str;
        }

        public EvalResult(AsmNumber result, ISymbol label = null)
        {
            ResultAsNumber = result;
            EvalOk = true;
            EvalSymbol = label;
        }

        public EvalResult()
        {
            ResultAsBool = false;
            ResultAsNumber = new AsmNumber(0);
            EvalOk = false;
        }

        /// <summary>
        /// Used for a binary operation: the left operand's symbol wins, the right operand's symbol
        /// is used only when the left has none, and ResultAsBool is set to true.
        /// </summary>
        public EvalResult(AsmNumber result, EvalResult lhsR, EvalResult rhsR)
            : this(result)
        {
            ResultAsBool = true;
            if (lhsR.EvalSymbol != null)
            {
                EvalSymbol = lhsR.EvalSymbol;
            }
            else
            {
                if (rhsR.EvalSymbol != null)
                {
                    EvalSymbol = rhsR.EvalSymbol;
                }
            }
        }

        public ISymbol EvalSymbol { get; set; }
        public bool EvalOk { get; private set; }

        public AsmNumber ResultAsNumber { get; private set; }
        public bool ResultAsBool { get; private set; }
        public string ResultAsString { get; set; }
        public IAsmMessageImpl Message { get; private set; }

        public void SetMessage(MessageCode code, params object[] messageParams)
        {
            SetMessage(new AsmError(code, messageParams));
        }

        /// <summary>
        /// Attaching any message marks the result as failed, whatever the message's severity.
        /// </summary>
        public void SetMessage(IAsmMessageImpl msg)
        {
            EvalOk = false;
            Message = msg;
        }
    }
}
