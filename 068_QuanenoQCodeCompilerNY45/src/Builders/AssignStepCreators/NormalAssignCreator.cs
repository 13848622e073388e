/*
 * Turns a two-sided assignment node into one step. The step type is picked from the shapes of the
 * two sides and, when the right side is a binary expression, from its operator. A register pair on
 * the left accepts only a plain value, a multiply or a divide. A single operand on the left
 * accepts a plain value, a register pair or any of ten operators. Every operand must be a
 * primitive expression, which StepCreatorUtil.CreateOperand turns into an Operand; any other shape
 * returns false with step left null, so the caller can try another creator.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.AssignStepCreators
{
    /// <summary>
    /// Handles assignments whose sides are plain operands, register pairs or two-operand
    /// expressions; every other shape is left to later creators.
    /// </summary>
    class NormalAssignCreator : IVarAssignStepCreator
    {
        public bool TryCreate(VarAssignStep node, out IQCodeStep step)
        {
            // The out parameter must be set on every path, and each false return leaves it null.
            step = null;

            var exprList = node.Expressions.ToList();
            // Only exactly one left and one right expression are handled; any other count is
            // refused here.
            if (exprList.Count != 2) return false;

            var lhs = exprList[0];
            var rhs = exprList[1];

            // A register pair on the left, as in (a, b) = value.
            if (lhs is RegTupleExpression)
            {
                // Only primitive children are kept, so a pair that holds a nested expression
                // yields fewer than two items and is refused.
                var lhsTupleItem = lhs.Children.OfType<PrimitiveExpression>().ToList();
                if (lhsTupleItem.Count != 2) return false;

                Operand head = StepCreatorUtil.CreateOperand(lhsTupleItem[0]);
                Operand tail = StepCreatorUtil.CreateOperand(lhsTupleItem[1]);

                if (rhs is PrimitiveExpression)
                {
                    step = new StepVarOpAssignPortXi(node.Location, head, tail, StepCreatorUtil.CreateOperand(rhs as PrimitiveExpression));
                    return true;
                }

                var rhsOperator = rhs as BinaryOperatorExpression;
                if (rhsOperator == null) return false;

                // Both operands must be primitive; in x * (y + z) only x survives the filter, the
                // count is 1 and the node is refused.
                var rhsItems = rhsOperator.Expressions.OfType<PrimitiveExpression>().ToList();
                if (rhsItems.Count != 2) return false;

                Operand varHead = StepCreatorUtil.CreateOperand(rhsItems[0]);
                Operand varTail = StepCreatorUtil.CreateOperand(rhsItems[1]);
                // Example: (a, b) = x * y gives a pair-multiply step with head a, tail b and
                // operands x and y, while (a, b) = x + y matches neither branch.
                if (rhsOperator.Id == OperatorId.MULTIPLY)
                    step = new StepVarOpPairMultiply(node.Location, head, tail, varHead, varTail);
                else if (rhsOperator.Id == OperatorId.DIVIDE)
                    step = new StepVarOpDivide(node.Location, head, tail, varHead, varTail);
                // For any operator other than multiply and divide, step is still null here, so the
                // result is false.
                return step != null;
            }

            if (lhs is PrimitiveExpression)
            {
                Operand target = StepCreatorUtil.CreateOperand(lhs as PrimitiveExpression);
                if (rhs is PrimitiveExpression)
                {
                    step = new StepVarAssign(node.Location, target, StepCreatorUtil.CreateOperand(rhs as PrimitiveExpression));
                    return true;
                }

                // Reading a register pair into one variable, the reverse of the pair write above.
                if (rhs is RegTupleExpression)
                {
                    var rhsTupleItem = rhs.Children.OfType<PrimitiveExpression>().ToList();
                    if (rhsTupleItem.Count != 2) return false;

                    // The pair's first item is passed before its second, in the same order as head
                    // and tail in the pair write.
                    step = new StepVarOpAssignXiPort(node.Location, target,
                        StepCreatorUtil.CreateOperand(rhsTupleItem[0]), StepCreatorUtil.CreateOperand(rhsTupleItem[1]));
                    return true;
                }

                var rhsOperator = rhs as BinaryOperatorExpression;
                if (rhsOperator == null) return false;

                var rhsItems = rhsOperator.Expressions.OfType<PrimitiveExpression>().ToList();
                if (rhsItems.Count != 2) return false;

                Operand op1 = StepCreatorUtil.CreateOperand(rhsItems[0]);
                Operand op2 = StepCreatorUtil.CreateOperand(rhsItems[1]);
                // Example: c = x << 2 gives a left-shift step with target c, op1 x and op2 2; op1
                // is always the operator's first primitive operand and op2 its second.
                switch (rhsOperator.Id)
                {
                    case OperatorId.LEFT_SHIFT:
                        step = new StepVarOpLeftShift(node.Location, target, op1, op2);
                        break;
                    case OperatorId.RIGHT_SHIFT:
                        step = new StepVarOpRightShift(node.Location, target, op1, op2);
                        break;
                    case OperatorId.PLUS:
                        step = new StepVarOpAdd(node.Location, target, op1, op2);
                        break;
                    case OperatorId.MINUS:
                        step = new StepVarOpAssignSub(node.Location, target, op1, op2);
                        break;
                    case OperatorId.AND:
                        step = new StepVarOpAssignAnd(node.Location, target, op1, op2);
                        break;
                    case OperatorId.OR:
                        step = new StepVarOpAssignOr(node.Location, target, op1, op2);
                        break;
                    case OperatorId.XOR:
                        step = new StepVarOpXor(node.Location, target, op1, op2);
                        break;
                    case OperatorId.MULTIPLY:
                        step = new StepVarOpPairMultiply(node.Location, target, op1, op2);
                        break;
                    case OperatorId.DIVIDE:
                        step = new StepVarOpDivide(node.Location, target, op1, op2);
                        break;
                    case OperatorId.MODULO:
                        // Unlike the other cases, the location is set through an initializer
                        // rather than through the constructor.
                        step = new StepVarOpMod(target, op1, op2) { Location = node.Location };
                        break;
                }
                // An operator that has no case in the switch leaves step null, so the result is
                // false.
                return step != null;
            }

            // Reached when the left side is neither a register pair nor a primitive expression.
            return false;
        }
    }
}
