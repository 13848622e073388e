/*
 * Builds a frequency system-function step from an assignment whose left side is a reserved
 * frequency word and whose right side is a frequency token. The operator must be EQUAL, the node
 * must hold exactly two primitive expressions, and their tokens must be a ReservedWordToken
 * followed by an IFrequencyToken. Freq5A gets its own step type. The eight FM frequency words
 * share a single step type that also carries a channel. Frequencies are taken in kHz and narrowed
 * to float.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Builders.AssignStepCreators
{
    using System.Linq;

    using Quaneno.QCode.Compiler.Builders;
    using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
    using Quaneno.QCode.Syntax;
    using Quaneno.QCode.Syntax.Steps;

    /// <summary>
    /// The z variable assign step creator.
    /// </summary>
    internal class ReservedAssignFrequency : IVarAssignStepCreator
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
            // First() throws InvalidOperationException if the node has no Operator child. The
            // operator is checked before the operands are read.
            var firstOperator = node.Children.OfType<Operator>().First();
            if (firstOperator.OperatorType != OperatorId.EQUAL) // the parser gives EQUAL for "="
            {
                return false;
            }

            // Non-primitive expressions are filtered out, so the count covers only primitive
            // operands.
            var elements = node.Expressions.OfType<PrimitiveExpression>().Select(x => x.InnerToken).ToList();

            if (elements.Count != 2)
            {
                return false;
            }

            // Position matters: the reserved word must come first and the frequency second, so a
            // swapped assignment is rejected.
            var keyword = elements[0] as ReservedWordToken;
            if (keyword == null)
            {
                return false;
            }

            var frequency = elements[1] as IFrequencyToken;
            if (frequency == null)
            {
                return false;
            }

            var id = keyword.Id;

            switch (id)
            {
                case ReservedWordId.Freq5A:
                    {
                        // Casting ValueInKHz to float drops any digits beyond float precision.
                        step = new StepSystemFunctionFreq5A { Freq = (float)frequency.ValueInKHz };
                        break;
                    }

                // All eight FM ids share one body. The channel comes from
                // StepCreatorUtil.ConvertToChannel(id) and is cast to Channel.
                case ReservedWordId.FM1_Freq:
                case ReservedWordId.FM2_Freq:
                case ReservedWordId.FM3_Freq:
                case ReservedWordId.FM4_Freq:
                case ReservedWordId.FM5_Freq:
                case ReservedWordId.FM6_Freq:
                case ReservedWordId.FM7_Freq:
                case ReservedWordId.FM8_Freq:
                    {
                        step = new StepSystemFunctionFreq
                                   {
                                       Channel = 
                                           (Channel)StepCreatorUtil.ConvertToChannel(id), 
                                       Freq = (float)frequency.ValueInKHz
                                   };
                        break;
                    }
            }

            // Returns false when no case matched, leaving step null.
            return step != null;
        }

        #endregion
    }
}
