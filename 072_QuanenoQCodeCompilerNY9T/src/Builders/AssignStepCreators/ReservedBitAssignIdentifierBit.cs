/*
 * Handles assignments from one identifier bit to one bit of a reserved port word. Both sides must
 * be primitives: the left a reserved-bit token and the right an identifier-bit token. The right
 * operand keeps the source identifier's name and bit index. The left operand comes from
 * NY9TBuilderHelper.CreateReservedBitOperand and then passes through NY9TOperandConverter.Convert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.NY9T;

namespace Quaneno.QCode.Compiler.NY9T.Builders.AssignStepCreators
{
    class ReservedBitAssignIdentifierBit : IVarAssignStepCreator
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
            IdentifierBitToken rhs = tokens[1] as IdentifierBitToken;
            if (rhs == null)
            {
                return false;
            }


            ReservedWordId id = lhs.Id;

            NY9TOperand rightOperand = new NY9TOperand(rhs.Name, rhs.Bit) { Location = rhs.Location };

            NY9TOperand leftOperand = NY9TBuilderHelper.CreateReservedBitOperand(lhs);

            // A reserved word outside the six port words gives a null left operand, so no step is
            // built and false is returned.
            if (leftOperand != null)
            {
                step = new StepVarAssign(node.Location, NY9TOperandConverter.Convert(leftOperand), rightOperand);
            }
            else
            {
                step = null;
            }

            return step != null;
        }
    }
}
