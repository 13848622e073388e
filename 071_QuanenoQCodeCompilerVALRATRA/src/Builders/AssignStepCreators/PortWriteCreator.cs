namespace Quaneno.QCode.Compiler.VALRATRA.Builders.AssignStepCreators
{
    using Quaneno.QCode.Compiler.Builders;
    using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
    using Quaneno.QCode.Syntax;

    /// <summary>
    /// The port write step creator.
    /// </summary>
    internal class PortWriteCreator : PortWriteCreatorBase
    {
        #region Methods

        /// <summary>
        /// Gets the Port output instruction step.
        /// </summary>
        /// <param name="lhs">
        /// The PortToken that left-hand-side of the expression.
        /// </param>
        /// <param name="rhs">
        /// The right-hand-side of the expression.
        /// </param>
        /// <param name="visitor">
        /// The visitor that contains operation's values.
        /// </param>
        /// <returns>
        /// The IQCodeStep.
        /// </returns>
        protected override IQCodeStep Create(PortToken lhs, IExpression rhs, PortOutputValueVisitor visitor)
        {
            // The port comes only from the lhs token; the values to write come from the visitor
            // that already walked the rhs.
            return new StepPortOutput(visitor.OutputValues)
                       {
                           Port =
                               new EnumModel<Quaneno.Core.MicronPort>(
                               lhs.Port, 
                               lhs.Location)
                       };
        }

        #endregion
    }
}
