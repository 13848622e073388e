/*
 * Creates a StepSystemFunctionCompCntOn whose operand comes from the first primitive parameter. An
 * identifier token gives an operand by name and a number token gives one by value, each keeping
 * the token's source location. The method returns null when there is no parameter or when the
 * token is of any other kind.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Builders.StepCreators {
    class CompCntOnCreator : ICommandStepCreator {
        public Quaneno.QCode.Compiler.IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node) {
            if (node.Parameter != null)
            {
                // First() throws InvalidOperationException if the parameter list holds no
                // PrimitiveExpression.
                var token = node.Parameter.Expressions.OfType<QCode.Syntax.PrimitiveExpression>().First().InnerToken;
                Operand op = null;
                if (token is Quaneno.QCode.Syntax.IdentifierToken)
                {
                    op = new Operand((token as Quaneno.QCode.Syntax.IdentifierToken).Name) { Location = token.Location };
                }
                else if (token is Quaneno.QCode.Syntax.NumberToken)
                {
                    op = new Operand((token as Quaneno.QCode.Syntax.NumberToken).Value) { Location = token.Location };
                }
                else
                {
                    return null;
                }
                return new StepSystemFunctionCompCntOn() { Operand = op };
            }
            return null;
        }
    }
}
