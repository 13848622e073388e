using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using IExpression = Quaneno.QCode.Syntax.IExpression;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Builders.LoopStepCreators
{
    /// <summary>
    /// Reads the parts of a loop condition that the while and do-while creators share: the body,
    /// a state command ("Voice", "!PauseV(2)"), a reserved-word compare ("IR_RX == 3") and a port
    /// mask ("pa == [1,0,X,1]").
    /// </summary>
    static class LoopConditionHelper
    {
        public static StepCollection BuildBody(IPathStepBuilder stepBuilder, IEnumerable<IStep> steps)
        {
            var body = new StepCollection();
            foreach (var step in steps)
            {
                body.Steps.Add(stepBuilder.BuildStep(step));
            }
            return body;
        }

        /// <summary>
        /// A command call, optionally negated with Not. The argument is the single primitive
        /// argument, or null when there is none; more arguments, or a first token that is not a
        /// reserved word, do not match.
        /// </summary>
        public static bool TryGetCommand(IExpression condition, out ReservedWordToken command, out PrimitiveExpression argument, out bool invert)
        {
            command = null;
            argument = null;
            invert = false;

            var mie = condition as MethodInvokeExpression;
            var unary = condition as UnaryOperatorExpression;
            if (unary != null)
            {
                if (unary.Id != OperatorId.Not)
                    return false;
                invert = true;
                mie = unary.Expression as MethodInvokeExpression;
            }
            if (mie == null)
                return false;

            command = mie.Command.Children.FirstOrDefault() as ReservedWordToken;
            if (command == null)
                return false;

            var parameters = mie.Command.Parameter;
            if (parameters != null && parameters.Children.Any())
            {
                var values = parameters.Children.OfType<PrimitiveExpression>().ToList();
                if (values.Count != 1)
                    return false;
                argument = values[0];
            }
            return true;
        }

        /// <summary>
        /// The voice channel a command names: its argument, or the number in Voice0 to Voice5 and
        /// PauseV0 to PauseV5; null for all channels.
        /// </summary>
        public static NumberModel GetVoiceChannel(ReservedWordToken command, PrimitiveExpression argument)
        {
            int value;
            if (argument != null)
                return StepCreatorUtil.TryConvertToInt(argument, out value) ? new NumberModel(value, argument.Location) : null;
            if (command.Id >= ReservedWordId.SYSVAR_VOICE0 && command.Id <= ReservedWordId.SYSVAR_VOICE5)
                return new NumberModel(command.Id - ReservedWordId.SYSVAR_VOICE0, command.Location);
            if (command.Id >= ReservedWordId.PAUSEV0 && command.Id <= ReservedWordId.PAUSEV5)
                return new NumberModel(command.Id - ReservedWordId.PAUSEV0, command.Location);
            return null;
        }

        /// <summary>
        /// A compare of a reserved word, on the left, with a number or an identifier.
        /// </summary>
        public static bool TryGetReservedCompare(IExpression condition, out ReservedWordToken keyword, out ConditionalOpType opType, out PrimitiveExpression value)
        {
            keyword = null;
            opType = default(ConditionalOpType);
            value = null;

            var compare = condition as BinaryOperatorExpression;
            if (compare == null)
                return false;
            var operands = compare.Expressions.ToList();
            if (operands.Count != 2)
                return false;
            var lhs = operands[0] as PrimitiveExpression;
            value = operands[1] as PrimitiveExpression;
            if (lhs == null || value == null)
                return false;
            keyword = lhs.InnerToken as ReservedWordToken;
            if (keyword == null)
                return false;
            if (!(value.InnerToken is NumberToken) && !(value.InnerToken is IdentifierToken))
                return false;
            var op = StepCreatorUtil.ConvertToOpType(compare.Id);
            if (op == null)
                return false;
            opType = op.Value;
            return true;
        }

        /// <summary>
        /// A port compared with a mask list, optionally negated with Not. Each mask is 0 (OFF), 1
        /// (ON) or X (don't care); any other value becomes UNKNOWN at its location, which the
        /// conditional step reports.
        /// </summary>
        public static bool TryGetPortMask(IExpression condition, out Operand port, out List<StepPortMask> masks, out bool invert)
        {
            port = null;
            masks = null;
            invert = false;

            var unary = condition as UnaryOperatorExpression;
            if (unary != null)
            {
                if (unary.Id != OperatorId.Not)
                    return false;
                invert = true;
                condition = unary.Expression;
            }
            var expr = condition as RegBitValueExpression;
            if (expr == null)
                return false;

            port = StepCreatorUtil.CreateOperand(expr.RegExpr);
            masks = expr.ValueExpr.Expressions.Select(ConvertToMaskValue).ToList();
            return true;
        }

        private static StepPortMask ConvertToMaskValue(IExpression expr)
        {
            var primitive = expr as PrimitiveExpression;
            var token = primitive == null ? null : primitive.InnerToken;
            var number = token as INumberToken;
            var keyword = token as ReservedWordToken;
            if ((number != null && number.Value == 0) || (keyword != null && keyword.Id == ReservedWordId.ZERO))
                return new StepPortMask(PortMaskValueType.OFF, token.Location);
            if ((number != null && number.Value == 1) || (keyword != null && keyword.Id == ReservedWordId.ONE))
                return new StepPortMask(PortMaskValueType.ON, token.Location);
            if (keyword != null && keyword.Id == ReservedWordId.SWITCH_MASK_X)
                return new StepPortMask(PortMaskValueType.X, token.Location);
            return new StepPortMask(PortMaskValueType.UNKNOWN, expr.Location);
        }
    }
}
