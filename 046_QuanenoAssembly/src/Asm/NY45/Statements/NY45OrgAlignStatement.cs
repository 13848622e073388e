/*
 * Handles OrgAlign. Outside a macro definition it evaluates one size operand and asks the bin file
 * generator for a new section, passing that size in bytes as the third argument. Inside a macro
 * definition the statement is only listed and stored in the macro.
 */
namespace Quaneno.Assembly.Asm.NY45.Statements
{
    using System.Collections.Generic;
    using System.Linq;
    using Quaneno.Assembly.Asm.Expressions;
    using Quaneno.Assembly.Asm.Statements;
    using Quaneno.Assembly.Asm.States;

    internal class NY45OrgAlignStatement : AbstractStatement
    {
        #region Members
        private const string CommandString = "OrgAlign";
        private readonly IExpression[] _exprs;

        #endregion Members
        #region Constructors
        public NY45OrgAlignStatement(ISrcLoc location, IList<IExpression> exprs)
            : base(location)
        {
            _exprs = exprs.ToArray();
        }
        #endregion Constructors

        #region Methods
        public override void Process(StateStack stack, IAssemblingContext context)
        {
            if (stack.IsCurrentlyInMacroDefine)
            {
                context.ListingWriter.Write(Location);
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                return;
            }

            // One to three operands are accepted. With one operand the size comes from the first,
            // otherwise from the second, and a third is never evaluated.
            if (_exprs.Length > 3 || _exprs.Length == 0)
            {
                context.AddMessage(Location, MessageCode.E00042, new string[] { "2", _exprs.Length.ToString() });
                return;
            }

            IExpression expr = _exprs.Length == 1 ? _exprs[0] : _exprs[1];
            context.ListingWriter.Write(Location);
            EvalResult eval = expr.EvalAsNumber(context);

            if (!eval.EvalOk)
            {
                context.AddMessage(expr.Location, eval.Message.Code, eval.Message.Args);
                return;
            }

            // A float result is reported as E11030, but processing continues with its Number
            // value.
            if (eval.ResultAsNumber.IsFloat)
            {
                context.AddMessage(expr.Location, MessageCode.E11030);
            }

            // Number is doubled, so 0x10 gives 32. A result of zero becomes -1 before it is passed
            // to AddSection.
            int size = eval.ResultAsNumber.Number * 2;

            if (size == 0)
            {
                size = -1;
            }

            context.BinfileGenerator.AddSection(null, 0, size, 0);
        }

        #endregion Methods
    }
}
