/*
 * Builds one arithmetic or assignment step from a variable-assignment node that has exactly a left
 * and a right expression. The step type depends on the node's shape. The left side is either a
 * register tuple or a single primitive. The right side is a primitive, a register tuple, or a
 * binary operator over two primitives. Every primitive becomes an operand through
 * StepCreatorUtil.CreateOperand, and node.Location is passed into the step, except in the modulo
 * case. Any shape or operator outside the handled combinations returns false with step left null.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Builders.AssignStepCreators
{
    using System.Linq;

    using Quaneno.QCode.Compiler.Builders;
    using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
    using Quaneno.QCode.Syntax;
    using Quaneno.QCode.Syntax.Steps;

    /// <summary>
    /// The y variable assign step creator.
    /// </summary>
    internal class NormalAssignCreator : IVarAssignStepCreator
    {
        #region Public Methods and Operators

        /// <summary>
        /// Tries to create step. 
        /// </summary>
        /// <param name="node">
        /// The node. 
        /// </param>
        /// <param name="step">
        /// The step. 
        /// </param>
        /// <returns>
        /// The try create.
        /// Flag indicating if step is created successfully.
        /// </returns>
        public bool TryCreate(VarAssignStep node, out IQCodeStep step)
        {
            // Clearing step first means every early false return leaves the out parameter null.
            step = null;
            // ToList enumerates once, so the Count check and the two index reads see the same
            // sequence. Index 0 is always the left side and index 1 the right side.
            var expressions = node.Expressions.ToList();
            if (expressions.Count != 2)
            {
                return false;
            }

            var lhsExps = expressions[0];
            var rhsExps = expressions[1];

            // This is the pair form. OfType drops non-primitive tuple children before the count
            // check, so only primitive children count toward the required two.
            if (lhsExps is RegTupleExpression)
            {
                var lhsRegisters = ((RegTupleExpression)lhsExps).Children.OfType<PrimitiveExpression>().ToList();
                if (lhsRegisters.Count != 2)
                {
                    return false;
                }

                // The tuple's order is kept: the first primitive becomes leftRegIndex and the
                // second becomes rightRegIndex.
                var leftRegIndex = StepCreatorUtil.CreateOperand(lhsRegisters[0]);
                var rightRegIndex = StepCreatorUtil.CreateOperand(lhsRegisters[1]);

                // A tuple assigned from a single primitive becomes a StepVarOpAssignPortXi with
                // the two tuple operands followed by the right operand.
                if (rhsExps is PrimitiveExpression)
                {
                    step = new StepVarOpAssignPortXi(
                        node.Location, leftRegIndex, rightRegIndex, StepCreatorUtil.CreateOperand(rhsExps as PrimitiveExpression));
                    return true;
                }

                // With a tuple on the left, a binary right side is accepted only for multiply and
                // divide. Each of these builds a five-argument step: the location, the two left
                // registers, and the two right operands.
                if (rhsExps is BinaryOperatorExpression)
                {
                    var binaryOperators = (BinaryOperatorExpression)rhsExps;
                    var rhsRegisters = binaryOperators.Expressions.OfType<PrimitiveExpression>().ToList();
                    // Fewer than two primitive operands leaves the node to the next creator.
                    if (rhsRegisters.Count != 2)
                    {
                        return false;
                    }

                    var rightLeftRegIndex = StepCreatorUtil.CreateOperand(rhsRegisters[0]);
                    var rightRightRegIndex = StepCreatorUtil.CreateOperand(rhsRegisters[1]);
                    // The two checks are separate ifs rather than else-if, but both read the same
                    // Id, so at most one of them sets step.
                    if (binaryOperators.Id == OperatorId.Multiply)
                    {
                        step = new StepVarOpPairMultiply(
                            node.Location, leftRegIndex, rightRegIndex, rightLeftRegIndex, rightRightRegIndex);
                    }

                    if (binaryOperators.Id == OperatorId.Divide)
                    {
                        step = new StepVarOpDivide(
                            node.Location, leftRegIndex, rightRegIndex, rightLeftRegIndex, rightRightRegIndex);
                    }

                    // Succeeds only when the operator is multiply or divide, so step is set.
                    return step != null;
                }
            }

            // This is the single-register form. Here the left primitive is the destination of the
            // step.
            if (lhsExps is PrimitiveExpression)
            {
                var leftRegIndex = StepCreatorUtil.CreateOperand(lhsExps as PrimitiveExpression);
                if (rhsExps is PrimitiveExpression)
                {
                    // A primitive assigned from a primitive becomes a plain StepVarAssign of the
                    // right operand into the left one.
                    step = new StepVarAssign(
                        node.Location, leftRegIndex, StepCreatorUtil.CreateOperand(rhsExps as PrimitiveExpression));
                    return true;
                }

                if (rhsExps is RegTupleExpression)
                {
                    var rhsRegisters = ((RegTupleExpression)rhsExps).Children.OfType<PrimitiveExpression>().ToList();
                    if (rhsRegisters.Count != 2)
                    {
                        return false;
                    }

                    var rightLeftRegIndex = StepCreatorUtil.CreateOperand(rhsRegisters[0]);
                    var rightRightRegIndex = StepCreatorUtil.CreateOperand(rhsRegisters[1]);

                    step = new StepVarOpAssignXiPort(
                        node.Location, leftRegIndex, rightLeftRegIndex, rightRightRegIndex);

                    return true;
                }

                if (rhsExps is BinaryOperatorExpression)
                {
                    var binaryOperators = (BinaryOperatorExpression)rhsExps;
                    // A right side whose operands are not both primitives gives a count other than
                    // two and is rejected here.
                    var rhsRegisters = binaryOperators.Expressions.OfType<PrimitiveExpression>().ToList();
                    if (rhsRegisters.Count != 2)
                    {
                        return false;
                    }

                    var rightLeftRegIndex = StepCreatorUtil.CreateOperand(rhsRegisters[0]);
                    var rightRightRegIndex = StepCreatorUtil.CreateOperand(rhsRegisters[1]);

                    // Each operator Id maps to one three-operand step: the destination, then the
                    // first and second right operands. For example, x = a - b becomes
                    // StepVarOpSub(location, x, a, b).
                    if (binaryOperators.Id == OperatorId.LeftShift)
                    {
                        step = new StepVarOpLeftShift(
                            node.Location, leftRegIndex, rightLeftRegIndex, rightRightRegIndex);
                    }
                    else if (binaryOperators.Id == OperatorId.RightShift)
                    {
                        step = new StepVarOpAssignRightShift(
                            node.Location, leftRegIndex, rightLeftRegIndex, rightRightRegIndex);
                    }
                    else if (binaryOperators.Id == OperatorId.Plus)
                    {
                        step = new StepVarOpAdd(
                            node.Location, leftRegIndex, rightLeftRegIndex, rightRightRegIndex);
                    }
                    else if (binaryOperators.Id == OperatorId.Minus)
                    {
                        step = new StepVarOpSub(
                            node.Location, leftRegIndex, rightLeftRegIndex, rightRightRegIndex);
                    }
                    else if (binaryOperators.Id == OperatorId.And)
                    {
                        step = new StepVarOpAnd(
                            node.Location, leftRegIndex, rightLeftRegIndex, rightRightRegIndex);
                    }
                    else if (binaryOperators.Id == OperatorId.Or)
                    {
                        step = new StepVarOpOr(
                            node.Location, leftRegIndex, rightLeftRegIndex, rightRightRegIndex);
                    }
                    else if (binaryOperators.Id == OperatorId.XOR)
                    {
                        step = new StepVarOpXOR(
                            node.Location, leftRegIndex, rightLeftRegIndex, rightRightRegIndex);
                    }
                    else if (binaryOperators.Id == OperatorId.Multiply)
                    {
                        step = new StepVarOpPairMultiply(
                            node.Location, leftRegIndex, rightLeftRegIndex, rightRightRegIndex);
                    }

                    else if (binaryOperators.Id == OperatorId.Divide)
                    {
                        step = new StepVarOpDivide(
                            node.Location, leftRegIndex, rightLeftRegIndex, rightRightRegIndex);
                    }

                    else if (binaryOperators.Id == OperatorId.Modulo)
                    {
                        // StepVarOpMod is the only step here built without node.Location.
                        step = new StepVarOpMod(leftRegIndex, rightLeftRegIndex, rightRightRegIndex);
                    }
                    
                    // Succeeds only for the operators matched above, so step is set.
                    return step != null;
                }
            }

            // This is reached when the left side is neither a tuple nor a primitive, or when its
            // right side matched none of the handled kinds.
            return false;
        }

        #endregion
    }
}
