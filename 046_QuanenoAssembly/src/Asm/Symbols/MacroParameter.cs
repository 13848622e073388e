/*
 * Binds one macro argument for an expansion and carries whichever forms the caller supplies: a
 * number, a text, the original expression, another macro, a label or an outside symbol. Numeric
 * evaluation yields Value paired with LabelParam, and string evaluation yields Str.
 */
using Quaneno.Assembly.Asm.Expressions;
namespace Quaneno.Assembly.Asm.Symbols
{
    internal class MacroParameter : AbstractSymbol
    {
        public MacroParameter(ISrcLoc srcloc, string name, string str)
            : this(srcloc, name)
        {
            Str = str;
        }

        public MacroParameter(ISrcLoc srcloc, string name, AsmNumber num) : this(srcloc, name)
        {
            Value = num;
        }

        /// <summary>
        /// The other two constructors chain here and then set their one form.
        /// </summary>
        public MacroParameter(ISrcLoc srcLoc, string name)
            : base(srcLoc, name)
        {
        }

        public AsmNumber Value { get; set; }

        public string Str { get; set; }

        public IExpression OrigExpression { get; set; }

        public Macro OtherMacro { get; set; }

        public Label LabelParam { get; set; }

        public ISymbol ExtSymbol { get; set; }

        public override EvalResult Evaluate()
        {
            return new EvalResult(Value, LabelParam);
        }

        public override EvalResult EvalString()
        {
            return new EvalResult(Str);
        }
    }
}
