/*
 * Builds plain copy, arithmetic, shift and logic steps for assignments with exactly two
 * expressions. The left side is either a register tuple, read as a channel and a register, or a
 * single primitive. The shape of the right side then picks the step class. Each binary form needs
 * exactly two primitive operands. If an operator has no matching step, step stays null and the
 * method returns false.
 */
using System.Linq;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Compiler.Builders;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.AssignStepCreators
{
    class NormalAssignCreator : IVarAssignStepCreator
    {
        public bool TryCreate(VarAssignStep node, out IQCodeStep step)
        {
            step = null;
            // ToList reads Expressions once, so the count check and the index reads see the same
            // items; any count other than two, including zero, is declined.
            var exps = node.Expressions.ToList();
            if (exps.Count != 2)
                return false;
            IExpression left = exps[0];
            IExpression right = exps[1];

            if (left is RegTupleExpression)
            {
                // OfType keeps only primitive children, so a tuple is judged by its primitive
                // children alone; the first becomes the channel and the second the register.
                var leftkids = ((RegTupleExpression)left).Children.OfType<PrimitiveExpression>().ToList();
                if (leftkids.Count != 2)
                    return false;

                Operand ch = StepCreatorUtil.CreateOperand(leftkids[0]);
                Operand reg = StepCreatorUtil.CreateOperand(leftkids[1]);

                // With a tuple target and a single value on the right, the result is
                // StepVarOpAssignPortXi with channel, register and value in that order.
                if (right is PrimitiveExpression)
                {
                    step = new StepVarOpAssignPortXi(node.Location, ch, reg, StepCreatorUtil.CreateOperand(right as PrimitiveExpression));
                    return true;
                }
                else if (right is BinaryOperatorExpression)
                {
                    var e = (BinaryOperatorExpression)right;
                    // Uses the same primitive-only filter as the left tuple; for a * b the kids
                    // are a and b in source order, so left_op is a and right_op is b.
                    var rightkids = e.Expressions.OfType<PrimitiveExpression>().ToList();

                    if (rightkids.Count != 2)
                        return false;

                    Operand left_op = StepCreatorUtil.CreateOperand(rightkids[0]);
                    Operand right_op = StepCreatorUtil.CreateOperand(rightkids[1]);

                    // Only multiply and divide have a pair-target form here. Any other operator
                    // leaves step null and is declined.
                    if (e.Id == OperatorId.Multiply)
                    {
                        step = new StepVarOpPairMultiply(node.Location, ch, reg, left_op, right_op);
                    }
                    else if (e.Id == OperatorId.Divide)
                    {
                        step = new StepVarOpPairDivide(node.Location, ch, reg, left_op, right_op);
                    }

                    // A tuple target with any other right side, such as another tuple, leaves this
                    // branch and reaches the final false.
                    return step != null;
                }
                
            }
            else if (left is PrimitiveExpression)
            {
                Operand lhs = StepCreatorUtil.CreateOperand(left as PrimitiveExpression);
                if (right is PrimitiveExpression)
                {
                    step = new StepVarAssign(node.Location, lhs, StepCreatorUtil.CreateOperand(right as PrimitiveExpression));
                    return true;
                }
                else if (right is RegTupleExpression)
                {
                    // This is the mirror of the tuple-target case: the tuple on the right gives
                    // channel and register, lhs is the destination, and the pair must again hold
                    // exactly two primitives.
                    var rightkids = ((RegTupleExpression)right).Children.OfType<PrimitiveExpression>().ToList();
                    if (rightkids.Count != 2)
                        return false;

                    Operand ch = StepCreatorUtil.CreateOperand(rightkids[0]);
                    Operand reg = StepCreatorUtil.CreateOperand(rightkids[1]);

                    // n = ch$M
                    step = new StepVarOpAssignXiPort(node.Location, lhs, ch, reg);
                    return true;
                }
                else if (right is BinaryOperatorExpression)
                {
                    var e = (BinaryOperatorExpression)right;
                    var rightkids = e.Expressions.OfType<PrimitiveExpression>().ToList();

                    if (rightkids.Count != 2)
                        return false;

                    Operand left_op = StepCreatorUtil.CreateOperand(rightkids[0]);
                    Operand right_op = StepCreatorUtil.CreateOperand(rightkids[1]);

                    // Each supported operator maps to its own step. An operator not listed here
                    // leaves step null and is declined.
                    if (e.Id == OperatorId.ShiftLeft)
                    {
                        step = new StepVarOpLeftShift(node.Location, lhs, left_op, right_op);
                    }
                    else if (e.Id == OperatorId.ShiftRight)
                    {
                        step = new StepVarOpRightShift(node.Location, lhs, left_op, right_op);
                    }
                    else if (e.Id == OperatorId.Plus)
                    {
                        step = new StepVarOpAdd(node.Location, lhs, left_op, right_op);
                    }
                    else if (e.Id == OperatorId.Minus)
                    {
                        step = new StepVarOpSub(node.Location, lhs, left_op, right_op);
                    }
                    else if (e.Id == OperatorId.And)
                    {
                        step = new StepVarOpAnd(node.Location, lhs, left_op, right_op);
                    }
                    else if (e.Id == OperatorId.Or)
                    {
                        step = new StepVarOpOr(node.Location, lhs, left_op, right_op);
                    }
                    else if (e.Id == OperatorId.Xor)
                    {
                        step = new StepVarOpXor(node.Location, lhs, left_op, right_op);
                    }
                    else if (e.Id == OperatorId.Multiply)
                    {
                        // Multiply and divide reuse the pair step classes with a single lhs
                        // instead of a channel and register, so each class covers both target
                        // forms.
                        step = new StepVarOpPairMultiply(node.Location, lhs, left_op, right_op);
                    }
                    else if (e.Id == OperatorId.Divide)
                    {
                        step = new StepVarOpPairDivide(node.Location, lhs, left_op, right_op);
                    }
                    else if (e.Id == OperatorId.Mod)
                    {
                        // Mod exists only for a single target; with a tuple target the same
                        // expression is declined.
                        step = new StepVarOpMod(lhs, left_op, right_op);
                    }
                    
                    return step != null;
                }
            }
           

            // Reached when the left side is neither a tuple nor a primitive, or when either target
            // form meets a right side shape it does not handle; step is still null.
            return false;
        }
    }
}
