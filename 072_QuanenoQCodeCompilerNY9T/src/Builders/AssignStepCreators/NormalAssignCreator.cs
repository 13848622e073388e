/*
 * Recognises ordinary two-sided assignments and builds the matching NY9T step, with TryCreate
 * reporting whether it handled the node. The left side is either a two-element register tuple,
 * treated as a port and index pair, or a single primitive. The right side may be a primitive, a
 * two-element tuple, or a binary operation on two primitives. Every operand passes through
 * StepCreatorUtil.CreateOperand and then NY9TOperandConverter.Convert before it is placed in a
 * step. Any shape it does not match leaves step null and returns false.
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
    class NormalAssignCreator : IVarAssignStepCreator
    {
        public bool TryCreate(VarAssignStep node, out IQCodeStep step)
        {
            // The out value is cleared first so that every false return leaves step null.
            step = null;

            List<IExpression> children = node.Expressions.ToList();

            // An assignment node must carry exactly the left and the right expression; any other
            // count is not a case this creator handles.
            if (2 != children.Count)
            {
                return false;
            }

            IExpression lhs = children[0];
            IExpression rhs = children[1];

            if (lhs is RegTupleExpression)
            {
                // Only primitive children are counted, so the tuple must hold exactly two
                // primitives: the first is taken as the port and the second as the index n.
                var nodes = ((RegTupleExpression)lhs).Children.OfType<PrimitiveExpression>().ToList();
                if (nodes.Count != 2)
                {
                    return false;
                }

                NY9TOperand port = NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(nodes[0]));
                NY9TOperand n = NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(nodes[1]));

                if (rhs is PrimitiveExpression)
                {
                    // With a tuple on the left and a plain value on the right, the step writes
                    // that value into the port/index pair.
                    step = new StepVarOpAssignPortXi(node.Location, port, n, NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(rhs as PrimitiveExpression)));
                    return true;
                }
                else if (rhs is BinaryOperatorExpression)
                {
                    BinaryOperatorExpression op = (BinaryOperatorExpression)rhs;
                    // Non-primitive operands are filtered out before counting, so a binary
                    // expression qualifies only when both of its operands are primitives.
                    var rhsnodes = op.Expressions.OfType<PrimitiveExpression>().ToList();
                    if (rhsnodes.Count != 2)
                    {
                        return false;
                    }

                    NY9TOperand src1 = NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(rhsnodes[0]));
                    NY9TOperand src2 = NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(rhsnodes[1]));

                    // With a tuple target, only multiplication and division are supported; any
                    // other operator leaves step null, and the return below then reports false.
                    if (op.Id == OperatorId.Multiply)
                    {
                        step = new StepVarOpMultiply(node.Location, port, n, src1, src2);
                    }
                    if (op.Id == OperatorId.Divide)
                    {
                        step = new StepVarOpDivide(node.Location, port, n, src1, src2);
                    }
                    return step != null;
                }
            }
            else if (lhs is PrimitiveExpression)
            {
                // A single primitive target supports three right-hand forms; a right side of any
                // other expression type falls through to the final false.
                NY9TOperand left = NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(lhs as PrimitiveExpression));
                if (rhs is PrimitiveExpression)
                {
                    step = new StepVarAssign(node.Location, left, NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(rhs as PrimitiveExpression)));
                    return true;
                }
                else if (rhs is RegTupleExpression)
                {
                    // When reading from a tuple, the two primitives again become port and index,
                    // and the value is copied into the left operand.
                    var nodes = ((RegTupleExpression)rhs).Children.OfType<PrimitiveExpression>().ToList();
                    if (nodes.Count != 2)
                    {
                        return false;
                    }

                    NY9TOperand port = NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(nodes[0]));
                    NY9TOperand n = NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(nodes[1]));
                    step = new StepVarOpAssignXiPort(node.Location, left, port, n);

                    return true;
                }
                else if (rhs is BinaryOperatorExpression)
                {
                    BinaryOperatorExpression op = (BinaryOperatorExpression)rhs;
                    var nodes = op.Expressions.OfType<PrimitiveExpression>().ToList();
                    if (nodes.Count != 2)
                    {
                        return false;
                    }

                    NY9TOperand src1 = NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(nodes[0]));
                    NY9TOperand src2 = NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(nodes[1]));

                    // Operators are tested in turn, and src1 and src2 follow the order in which
                    // the operator's expressions are listed, so the first listed operand of a
                    // minus is passed as src1 and the second as src2. Any operator not listed here
                    // leaves step null, so the return after the chain reports false.
                    if (op.Id == OperatorId.Shift_Left)
                    {
                        step = new StepVarOpLeftShift(node.Location, left, src1, src2);
                    }
                    else if (op.Id == OperatorId.Shift_Right)
                    {
                        step = new StepVarOpAssignRightShift(node.Location, left, src1, src2);
                    }
                    else if (op.Id == OperatorId.Plus)
                    {
                        step = new StepVarOpAdd(node.Location, left, src1, src2);
                    }
                    else if (op.Id == OperatorId.Minus)
                    {
                        step = new StepVarOpAssignSub(node.Location, left, src1, src2);
                    }
                    else if (op.Id == OperatorId.Logical_AND)
                    {
                        step = new StepVarOpAnd(node.Location, left, src1, src2);
                    }
                    else if (op.Id == OperatorId.Logical_OR)
                    {
                        step = new StepVarOpAssignOr(node.Location, left, src1, src2);
                    }
                    else if (op.Id == OperatorId.Xor)
                    {
                        step = new StepVarOpXor(node.Location, left, src1, src2);
                    }
                    else if (op.Id == OperatorId.Multiply)
                    {
                        step = new StepVarOpMultiply(node.Location, left, src1, src2);
                    }
                    else if (op.Id == OperatorId.Divide)
                    {
                        step = new StepVarOpDivide(node.Location, left, src1, src2);
                    }
                    else if (op.Id == OperatorId.Mod)
                    {
                        step = new StepVarOpMod(left, src1, src2);
                    }

                    return step != null;
                }
            }

            return false;
        }
    }
}
