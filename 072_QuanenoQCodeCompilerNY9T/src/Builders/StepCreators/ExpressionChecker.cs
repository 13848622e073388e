using System.Linq;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators
{
    /// <summary>
    /// Tells what kind of argument a command parameter expression is, for the creators that pick
    /// their accepted formats by argument kind.
    /// </summary>
    internal static class ExpressionChecker
    {
        /// <summary>
        /// A plain number such as 3 or 0x1F; percents and times are other kinds.
        /// </summary>
        public static bool IsNumber(IExpression expression)
        {
            return innerToken(expression) is NumberToken;
        }

        /// <summary>
        /// A percent number such as 50%.
        /// </summary>
        public static bool IsPercent(IExpression expression)
        {
            return innerToken(expression) is PercentNumberToken;
        }

        /// <summary>
        /// A time such as 100ms.
        /// </summary>
        public static bool IsTime(IExpression expression)
        {
            return innerToken(expression) is ITimeToken;
        }

        /// <summary>
        /// An alias such as $name.
        /// </summary>
        public static bool IsAlias(IExpression expression)
        {
            return innerToken(expression) is AliasToken;
        }

        /// <summary>
        /// A single register name.
        /// </summary>
        public static bool IsReg(IExpression expression)
        {
            return innerToken(expression) is IdentifierToken;
        }

        /// <summary>
        /// One register name or several joined by colons, as in r1:r2.
        /// </summary>
        public static bool IsRegTuple(IExpression expression)
        {
            if (IsReg(expression))
            {
                return true;
            }
            var binary = expression as BinaryOperatorExpression;
            return binary != null
                && binary.Id == OperatorId.COLON
                && binary.Expressions.Any()
                && binary.Expressions.All(IsRegTuple);
        }

        /// <summary>
        /// A bit pattern written as @ and binary digits, such as @0101.
        /// </summary>
        public static bool IsBitEnable(IExpression expression)
        {
            var unary = expression as UnaryOperatorExpression;
            return unary != null
                && unary.Id == OperatorId.AT
                && innerToken(unary.Expression) is NumberToken;
        }

        /// <summary>
        /// The don't-care word X.
        /// </summary>
        public static bool IsDontCare(IExpression expression)
        {
            var word = innerToken(expression) as ReservedWordToken;
            return word != null
                && (word.Id == ReservedWordId.SWITCH_MASK_X || word.Id == ReservedWordId.KW_X || word.Id == ReservedWordId.Any_X);
        }

        private static IElement innerToken(IExpression expression)
        {
            return (expression as PrimitiveExpression)?.InnerToken;
        }
    }
}
