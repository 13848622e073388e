/*
 * Turns the assignment of a frequency literal to one of the channels ch1 to ch4 into a frequency
 * step that holds the channel and the value in hertz, converted to float; any other pair of sides
 * returns false with no step.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.AssignStepCreators
{
    /// <summary>
    /// A frequency assigned to a tone channel, as in ch1 = 440Hz.
    /// </summary>
    class ReservedAssignFrequency : IVarAssignStepCreator
    {
        public bool TryCreate(VarAssignStep node, out IQCodeStep step)
        {
            step = null;
            // Non-primitive sides are dropped, so an expression on either side leaves fewer than
            // two tokens and the node is refused.
            var kids = node.Expressions.OfType<PrimitiveExpression>().Select(x => x.InnerToken).ToList();
            if (kids.Count != 2)
                return false;

            var left = kids[0] as ReservedWordToken;
            if (left == null)
                return false;

            var right = kids[1] as IFrequencyToken;
            if (right == null)
                return false;

            // A reserved word other than ch1 to ch4 falls through to the false return.
            switch (left.Id)
            {
                case ReservedWordId.ch1:
                case ReservedWordId.ch2:
                case ReservedWordId.ch3:
                case ReservedWordId.ch4:
                    step = new StepSystemFunctionFreq
                    {
                        Channel = (Channel)StepCreatorUtil.ConvertToChannel(left.Id),
                        Freq = (float)right.ValueInHz,
                        Location = node.Location
                    };
                    return true;
            }

            return false;
        }
    }
}
