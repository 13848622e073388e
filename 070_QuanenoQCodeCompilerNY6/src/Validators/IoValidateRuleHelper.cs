using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.QCode.Syntax;
using INode = Quaneno.QCode.Syntax.INode;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    /// <summary>
    /// Finds source locations for IO error messages, returning NO_LOCATION when the statement or
    /// token can't be found, so callers can still report.
    /// </summary>
    static class IoValidateRuleHelper
    {
        public static ITextLocation FindPinLocationOfPinStatement(NY6IoSetting ioSetting, PinName pin)
        {
            var node = ioSetting.GetStatementNodes(pin.GetIoStatementType()) as ExpressionAssignStatement;
            if (node == null)
                return Location.NO_LOCATION;

            // The first pin token among the statement's children is the pin being assigned.
            var laPin = node.Children.OfType<PinToken>().FirstOrDefault();
            if (laPin == null)
                return Location.NO_LOCATION;
            return laPin.Location;
        }

        public static ITextLocation FindPinLocationOfMatrixStatement(NY6IoSetting setting, PinName pin)
        {
            var node = setting.GetStatementNodes(NY6IoStatementType.IO_MATRIX) as ExpressionAssignStatement;
            if (node == null)
                return Location.NO_LOCATION;

            // A matrix is a binary expression between two arrays; any other shape gives no
            // location.
            var expr = node.Children.OfType<BinaryOperatorExpression>().FirstOrDefault();
            if (expr == null)
                return Location.NO_LOCATION;

            foreach (var pe in expr.Expressions.OfType<ArrayExpression>().SelectMany(o => o.Expressions.OfType<PrimitiveExpression>()))
            {
                if (pin == PinName.GND || pin == PinName.VDD)
                {
                    var rt = pe.InnerToken as ReservedWordToken;
                    if (rt == null)
                        continue;
                    if ((pin == PinName.VDD && rt.Id == ReservedWordId.VDD) || (pin == PinName.GND && rt.Id == ReservedWordId.GND))
                        return rt.Location;
                    continue;
                }

                var pt = pe.InnerToken as PinToken;
                if (pt != null && pt.Port == pin.Port && pt.Feet == pin.Feet)
                    return pt.Location;
            }

            return Location.NO_LOCATION;
        }

        /// <summary>
        /// Finds a keyword inside the array of a pin statement, looking only at the primitives of
        /// its binary operator elements. Callers only pass pins that are set.
        /// </summary>
        public static ITextLocation FindReservedIdLocationOfPinStatement(NY6IoSetting ioSetting, PinName pin, ReservedWordId reservedId)
        {
            var node = ioSetting.GetStatementNodes(pin.GetIoStatementType()) as INode;
            var expr = node.Children.OfType<ArrayExpression>().FirstOrDefault();
            if (expr == null)
                return Location.NO_LOCATION;

            foreach (var e in expr.Expressions.OfType<BinaryOperatorExpression>().SelectMany(o => o.Children.OfType<PrimitiveExpression>()))
            {
                var rt = e.InnerToken as ReservedWordToken;
                if (rt != null && rt.Id == reservedId)
                    return rt.Location;
            }

            return Location.NO_LOCATION;
        }
    }
}
