/*
 * Symbol bound to a number, optionally with a label and the expression it came from. Numeric
 * evaluation returns the number together with the label. String evaluation is refused with E11007
 * naming the symbol.
 */
using Quaneno.Assembly.Asm.Expressions;
namespace Quaneno.Assembly.Asm.Symbols
{
    internal class DefinitionSymbol : AbstractSymbol
    {
        public DefinitionSymbol(ISrcLoc srcLoc, string name, AsmNumber number): 
            this(srcLoc, name, number, null, null)
        { 
        }
        
        public DefinitionSymbol(ISrcLoc srcLoc, string name, AsmNumber number, Label label, IExpression expr)
            : base(srcLoc, name)
        {
            NumberValue = number;
            Label = label;
            // Replacing null with zero here means NumberValue is never null after construction,
            // even when the short constructor is given null.
            if (number == null)
                NumberValue = new AsmNumber(0);
            OrigExpression = expr;
        }
        
        public AsmNumber NumberValue { get; set; }
        
        public Label Label { get; set; }
        public IExpression OrigExpression { get; set; }

        public override string ToString()
        {
            return string.Format("Symbol {0} = {1}", Name, NumberValue);
        }

        public override EvalResult Evaluate()
        {
            return new EvalResult(NumberValue, Label);
        }
        public override EvalResult EvalString()
        {
            var ret = new EvalResult();
            ret.SetMessage(MessageCode.E11007, Name);
            return ret;
        }
    }
}
