/*
 * Handles assignments of a frequency to a reserved word. The channel words ch1 to ch4 become a
 * StepFreq. The four ir_transmitter_control_pwm_freq words become a plain Reg8 assignment of the
 * frequency in hertz.
 */
using System;
using System.Linq;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.AssignStepCreators
{
    class ReservedAssignFrequency : IVarAssignStepCreator
    {
        public bool TryCreate(Syntax.Steps.VarAssignStep node, out IQCodeStep step)
        {
            step = null;
            // First throws InvalidOperationException if the node has no Operator child; an
            // operator other than OperatorId.Equal is declined.
            var first = node.Children.OfType<Operator>().First();
            if (first.OperatorType != OperatorId.Equal)
                return false;

            // Both sides must be primitive; after that, the left token must be a reserved word and
            // the right token a frequency token.
            var kids = node.Expressions.OfType<PrimitiveExpression>().Select(x => x.InnerToken).ToList();
            if (kids.Count != 2)
                return false;

            var left = kids[0] as ReservedWordToken;
            if (left == null)
                return false;

            var right = kids[1] as IFrequencyToken;
            if (right == null)
                return false;

            var id = left.Id;
            switch (id)
            {
                case ReservedWordId.ch1:
                case ReservedWordId.ch2:
                case ReservedWordId.ch3:
                case ReservedWordId.ch4:
                    step = new StepFreq
                        {
                            Channel = new Operand(StepCreatorUtil.ConvertToChannel(id)) { Location = left.Location },

                            Freq = new FrequencyModel((int)right.ValueInHz, right) { },

                            Location = node.Location
                        };

                    break;

                case ReservedWordId.ir_transmitter_control_pwm_freq_0:
                case ReservedWordId.ir_transmitter_control_pwm_freq_1:
                case ReservedWordId.ir_transmitter_control_pwm_freq_2:
                case ReservedWordId.ir_transmitter_control_pwm_freq_3:
                    // The register name is the left token's OriginalText, so the operand keeps the
                    // spelling used in source; the right operand is the int-cast hertz value.
                    step = new StepVarAssign(node.Location, new Operand(left.OriginalText) { Type = SymbolType.Reg8, Location = left.Location }, new Operand((int)right.ValueInHz) { Location = right.Location });
                    break;
            }

            // Any other reserved word leaves step null, so the creator returns false.
            return step != null;
        }
    }
}
