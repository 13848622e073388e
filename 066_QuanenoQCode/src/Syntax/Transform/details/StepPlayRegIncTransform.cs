/*
 * Expands register arguments carrying the increment marker. Before the enclosing function call it
 * inserts code that copies the register value into a temporary and increments the register. It
 * then replaces the argument with that temporary. EnterCmd_func_call records the call being
 * entered, so the inserted code lands before the whole call rather than inside its argument list.
 * This relies on the walker entering a call before its arguments.
 */
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;

namespace Quaneno.QCode.Syntax.Transform.details
{
    class StepPlayRegIncTransform : SyntaxTransformRule
    {
        private QCodeParser.Cmd_func_callContext currentStep;
        private ISymbolBitWidthService symbolWidth;
        private VariableContainer variableContainer;

        public StepPlayRegIncTransform(VariableContainer variableContainer, ISymbolBitWidthService symbolWidth)
            : base()
        {
            this.variableContainer = variableContainer;
            this.symbolWidth = symbolWidth;
        }

        public override void EnterCmd_arg_register([NotNull] QCodeParser.Cmd_arg_registerContext context)
        {
            //check condition
            if (context.INC() == null)
            {
                return;
            }

            //insert some control code
            var ids = context.ID();
            // Every use registers the same 32-bit temporary in the shared VariableContainer, and
            // that container drops entries of equal width and name.
            var incTemp = variableContainer.GetVarRegIncTemp();
            if (ids.Length == 1)
            {
                // For a single register r, the call is prefixed with R_RegIncTmp = r, r++, so the
                // old value is captured before the increment.
                string insertCode = string.Format("{0} = {1}, {1}++, ", incTemp, ids[0].GetText());
                Rewriter.InsertBefore(currentStep.Start, insertCode);
            }
            else
            {
                var sb = new System.Text.StringBuilder();
                // For several registers, the value is packed with the first as the most
                // significant part. For a, b this is tmp = a, tmp = tmp << width(b), tmp = tmp |
                // b.
                sb.AppendFormat("{0} = {1}, ", incTemp, ids[0].GetText());
                for (int i = 1; i < ids.Length; i++)
                {
                    var current = ids[i].GetText();
                    int bitWidth = symbolWidth.BitWidthOfSymbol(current);
                    sb.AppendFormat("{0} = {0} << {1}, ", incTemp, bitWidth);
                    sb.AppendFormat("{0} = {0} | {1}, ", incTemp, current);
                }

                var incExpression0 = string.Format("{0}++", ids[0].GetText());
                for (int i = 1; i < ids.Length; i++)
                {
                    var incExpressionI = ids[i].GetText();
                    // The increments nest from the last register outward, and the doubled braces
                    // emit literal braces. For a, b this builds b++, b=0?{a++}. For a, b, c it
                    // builds c++, c=0?{b++, b=0?{a++}}, so an earlier register steps only when the
                    // next one wraps to zero.
                    incExpression0 = string.Format("{0}++, {0}=0?{{{1}}}", incExpressionI, incExpression0);
                }
                sb.AppendFormat("{0}, ", incExpression0);

                Rewriter.InsertBefore(currentStep.Start, sb.ToString());
            }

            //change symbol
            Rewriter.Replace(context.Start, context.Stop, incTemp);
        }

        public override void EnterCmd_func_call([NotNull] QCodeParser.Cmd_func_callContext context)
        {
            // Remembered so that a later register argument of this call can insert its code before
            // the call's start token.
            currentStep = context;
        }

    }
}
