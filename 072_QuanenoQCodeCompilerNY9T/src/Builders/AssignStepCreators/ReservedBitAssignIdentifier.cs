/*
 * Handles assignments of a plain identifier to a single bit of a reserved port word. The left
 * operand comes from NY9TBuilderHelper.CreateReservedBitOperand, and the right operand is built
 * directly from the identifier's name and location. If the helper does not map the left word, step
 * stays null and TryCreate returns false.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.NY9T;

namespace Quaneno.QCode.Compiler.NY9T.Builders.AssignStepCreators
{
    class ReservedBitAssignIdentifier : IVarAssignStepCreator
    {
        public bool TryCreate(VarAssignStep node, out IQCodeStep step)
        {
            step = null;

            List<IElement> tokens = node.Expressions.OfType<PrimitiveExpression>()
                   .Select(x => x.InnerToken).ToList();

            if (tokens.Count != 2)
            {
                return false;
            }

            ReservedWordBitToken lhs = tokens[0] as ReservedWordBitToken;
            if (lhs == null)
            {
                return false;
            }
            // Any keyword token is accepted as the source, and its name is used as written without
            // passing through the operand converter.
            IKeywordToken rhs = tokens[1] as IKeywordToken;
            if (rhs == null)
            {
                return false;
            }


            ReservedWordId id = lhs.Id;

            NY9TOperand rightOperand = new NY9TOperand(rhs.Name) { Location = rhs.Location };

            NY9TOperand leftOperand = NY9TBuilderHelper.CreateReservedBitOperand(lhs);

            if (leftOperand != null)
            {
                step = new StepVarAssign(node.Location, leftOperand, rightOperand);
            }
            else
            {
                step = null;
            }
            
            return step != null;
        }
    }
}
