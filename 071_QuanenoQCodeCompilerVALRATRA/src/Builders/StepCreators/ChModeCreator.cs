/*
 * Builds a channel-mode step whose channel number and location come from the first primitive
 * operand collected while walking the command parameter.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;


namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class ChModeCreator : ICommandStepCreator
    {

        #region ICommandStepCreator Members

        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {

            // The visitor gathers operands in walk order. Only index 0 is read; an empty operand
            // list makes that index throw.
            PrimitiveOperandVisitor vis = new PrimitiveOperandVisitor();
            node.Parameter.Accept(vis);

            return new StepSystemFunctionChMode()
                {
                    Chno = new Operand(vis.Operands[0].NumberValue) {Location = vis.Operands[0].Location}
                };
        }

        #endregion
    }
}
