/*
 * Finds where a pin or reserved word appears in the parsed IO settings, so a message can point at
 * source text. Each lookup takes one statement from NY7IoSetting by statement type and checks that
 * the syntax tree has the expected shape. It returns Location.NO_LOCATION whenever the statement,
 * the expected expression or a matching token is missing.
 */
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;
using Quaneno.QCode.Syntax;
using INode = Quaneno.QCode.Syntax.INode;

namespace Quaneno.QCode.Compiler.VALRATRA
{
    internal static class IoSyntaxHelper
    {
        /// <summary>
        /// Find pin location in VDDIO, VDDIOX, PL, IO, SI, ... such io type statement.
        /// </summary>
        public static ITextLocation FindPinLocationOfPinStatement(NY7IoSetting ioSetting, PinName pin)
        {
            // The pin only chooses which statement type to read; the first PinToken directly under
            // that statement is returned without comparing it to the pin.
            var expressionAssign = ioSetting.GetStatementNodes(NY7IoStatementTypeUtil.GetIoStatementType(pin)) as ExpressionAssignStatement;

            if (expressionAssign == null)
                return Location.NO_LOCATION;

            var pinTokens = expressionAssign.Children.OfType<PinToken>();

            var pinToken = pinTokens.FirstOrDefault();

            if (pinToken == null)
                return Location.NO_LOCATION;

            return pinToken.Location;
        }

        /// <summary>
        /// Find pin location in ~PHR (resistor type pull down, pull high) statement
        /// </summary>
        public static ITextLocation FindPinLocationOfPhResistorStatement(NY7IoSetting setting, PinName pin)
        {
            var statement = setting.GetStatementNodes(NY7IoStatementType.IO_RESISTOR) as ExpressionAssignStatement;

            // The resistor statement must assign an array; each element is searched for its first
            // PinToken, and a pin matches only when both port and feet agree.
            var expression = statement == null ? null : statement.Expression as ArrayExpression;

            if (statement == null || expression == null)
                return Location.NO_LOCATION;

            foreach (var expr in expression.Expressions)
            {
                var pinToken = expr.Children.OfType<PinToken>().FirstOrDefault();

                if (pinToken == null)
                    continue;

                if (pinToken.Port == pin.Port && pinToken.Feet == pin.Feet)
                {
                    return pinToken.Location;
                }
            }

            return Location.NO_LOCATION;
        }

        public static ITextLocation FindPinLocationOfMatrixStatement(NY7IoSetting setting, PinName pin)
        {
            var statement = setting.GetStatementNodes(NY7IoStatementType.IO_MATRIX) as ExpressionAssignStatement;

            if (statement == null)
                return Location.NO_LOCATION;

            // Only the first binary operator expression is used; its array operands are flattened
            // into one sequence of primitive expressions.
            var binaryOperatorExpression = statement.Children.OfType<BinaryOperatorExpression>().FirstOrDefault();

            if (binaryOperatorExpression == null)
                return Location.NO_LOCATION;

            var primitiveExprs = binaryOperatorExpression.Expressions.OfType<ArrayExpression>().SelectMany(o => { return o.Expressions.OfType<PrimitiveExpression>(); });

            foreach (var expr in primitiveExprs)
            {
                // Supply pins are matched only by reserved word, so for VDD or GND every branch
                // returns or continues and pin tokens are never compared. For example, with GND
                // and tokens P10, VDD, GND, the first two are skipped and the location of GND is
                // returned.
                if (pin == PinName.VDD || pin == PinName.GND)
                {
                    if (! (expr.InnerToken is ReservedWordToken))
                        continue;

                    var token = expr.InnerToken as ReservedWordToken;

                    if (pin == PinName.VDD && token.Id == ReservedWordId.VDD)
                    {
                        return token.Location;
                    }

                    if (pin != PinName.GND || token.Id != ReservedWordId.GND)
                        continue;

                    return token.Location;
                }

                // Any other pin matches a PinToken with the same port and feet.
                if (expr.InnerToken is PinToken)
                {
                    var token = expr.InnerToken as PinToken;

                    if (token.Port == pin.Port && token.Feet == pin.Feet)
                    {
                        return token.Location;
                    }
                }
            }


            return Location.NO_LOCATION;
        }

        public static ITextLocation FindReservedIdLocationOfPinStatement(NY7IoSetting ioSetting, PinName pin, 
            ReservedWordId reservedId)
        {
            // A pin whose statement is missing gives no location.
            var expressionAssign = ioSetting.GetStatementNodes(NY7IoStatementTypeUtil.GetIoStatementType(pin)) as INode;

            if (expressionAssign == null)
                return Location.NO_LOCATION;

            // The first array child holds binary operator elements; their primitive children are
            // scanned, and the first reserved word with the given id wins. The pin only selects
            // the statement type.
            var divideExpression = expressionAssign.Children.OfType<ArrayExpression>().FirstOrDefault();

            if (divideExpression == null)
                return Location.NO_LOCATION;

            var primitiveExpressions =
                divideExpression.Expressions.OfType<BinaryOperatorExpression>().SelectMany(o => { return o.Children.OfType<PrimitiveExpression>(); });

            foreach (var expr in primitiveExpressions)
            {
                var reservedWordToken = (expr.InnerToken as ReservedWordToken);

                if (reservedWordToken != null && reservedWordToken.Id == reservedId)
                {
                    return reservedWordToken.Location;
                }
            }

            return Location.NO_LOCATION;
        }
    }
}
