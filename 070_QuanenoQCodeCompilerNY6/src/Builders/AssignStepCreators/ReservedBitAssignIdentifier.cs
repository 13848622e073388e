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
    internal class ReservedBitAssignIdentifier : IVarAssignStepCreator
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

            // Same shape as the identifier-bit case, but the rhs is a whole register rather than a
            // single bit of it.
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

            // Any keyword token is accepted as the rhs and turned into a register operand below.
            var right = elements[1] as IKeywordToken;
            if (right == null)
            {
                return false;
            }

            var rightOperand = StepCreatorUtil.CreateRegOperand(right);

            // A null result means the lhs reserved word has no bit operand, and the creator then
            // returns false.
            var rightLeftOperand = NY6BuilderHelper.CreateReservedBitOperand(left);
            if (rightLeftOperand != null)
            {
                // The reserved bit receives the value of the rhs register.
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
