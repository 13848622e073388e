namespace Quaneno.QCode.Compiler.NY6.Builders.AssignStepCreators
{
    using System.Linq;

    using Quaneno.QCode.Compiler.Builders;
    using Quaneno.QCode.Compiler.NY6.Model.Steps;
    using Quaneno.QCode.Syntax;
    using Quaneno.QCode.Syntax.Steps;

    /// <summary>
    /// The y variable assign step creator.
    /// </summary>
    internal class ReservedBitAssignIdentifierBit : IVarAssignStepCreator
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
            step = null;

            // Expects exactly a reserved-word bit on the left and an identifier bit on the right,
            // both as primitive expressions.
            var elements = node.Expressions.OfType<PrimitiveExpression>().Select(x => x.InnerToken).ToList();

            if (elements.Count != 2)
            {
                return false;
            }

            var left = elements[0] as ReservedWordBitToken;
            if (left == null)
            {
                return false;
            }

            var right = elements[1] as IdentifierBitToken;
            if (right == null)
            {
                return false;
            }

            // The bit operand for the rhs identifier is built before the lhs is mapped, even when
            // that mapping turns out to be null.
            var rightOperand = StepCreatorUtil.CreateRegBitOperand(right);

            var rightLeftOperand = NY6BuilderHelper.CreateReservedBitOperand(left);
            // A reserved word with no bit mapping makes this creator decline, so another creator
            // may handle the node.
            if (rightLeftOperand != null)
            {
                // The reserved bit is the destination and the identifier bit is the source.
                step = new StepVarAssign(node.Location, rightLeftOperand, rightOperand);
            }
            else
            {
                step = null;
            }

            return step != null;
        }

        #endregion
    }
}
