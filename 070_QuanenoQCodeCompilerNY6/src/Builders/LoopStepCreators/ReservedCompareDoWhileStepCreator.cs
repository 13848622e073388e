/*
 * Turns a do-while loop whose condition compares IR_RX or SC_RX with a value into the matching NY6
 * do-while step. The condition is split into keyword, compare operator and value, and the keyword
 * picks the step type. The body is built only once a step has been chosen, so every declined form
 * returns null with nothing built.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Builders.LoopStepCreators
{
    /// <summary>
    /// Builds a do-while step from a compare of a receive register with a value: the IR code
    /// received ("IR_RX == 3") or the serial data received ("SC_RX != x").
    /// </summary>
    internal class ReservedCompareDoWhileStepCreator : DoWhileStepCreatorBase
    {
        private readonly IPathStepBuilder stepBuilder;

        public ReservedCompareDoWhileStepCreator(IPathStepBuilder stepBuilder)
        {
            this.stepBuilder = stepBuilder;
        }

        protected override IDoWhileStep CreateStep(IEnumerable<IStep> steps, IExpression condition)
        {
            ReservedWordToken keyword;
            ConditionalOpType opType;
            PrimitiveExpression value;
            if (!LoopConditionHelper.TryGetReservedCompare(condition, out keyword, out opType, out value))
                return null;

            StepDoWhileBase loop;
            switch (keyword.Id)
            {
                case ReservedWordId.IR_RX:
                    {
                        // The IR code is a number.
                        int code;
                        // If the value does not convert to an int, the creator declines and
                        // reports nothing itself.
                        if (!StepCreatorUtil.TryConvertToInt(value, out code))
                            return null;
                        // The operand keeps the value's location, so later messages point at the
                        // source text; "IR_RX == 3" gives Operand(3).
                        loop = new StepDoWhileIrRx { Value = new Operand(code) { Location = value.Location }, OpType = opType };
                        break;
                    }
                case ReservedWordId.SC_RX:
                    // Unlike IR_RX, the value is not converted to an int before it becomes the
                    // operand.
                    loop = new StepDoWhileScRx { Op = StepCreatorUtil.CreateOperand(value), OpType = opType };
                    break;
                default:
                    return null;
            }

            loop.Step = LoopConditionHelper.BuildBody(stepBuilder, steps);
            return loop;
        }
    }
}
