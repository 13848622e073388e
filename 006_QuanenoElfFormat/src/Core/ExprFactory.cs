/*
 * Creates expression objects from a type tag. Each ExprType value is mapped to one expression
 * class, which is constructed from the same byte buffer and offset the caller passed in. The
 * factory keeps no state and reads nothing from the buffer itself; that work is left to the
 * constructed object.
 */
using Quaneno.ElfFormat.Core.Exprs;
using System;

namespace Quaneno.ElfFormat.Core
{
    /// <summary>
    /// Static and stateless, so calls can be made in any order and each one returns a new object.
    /// </summary>
    static class ExprFactory
    {
        /// <summary>
        /// Returns a new expression for exprType and hands data and offset through unchanged. For
        /// example, ExprType.Modulo yields a ModuloExpr built from those two arguments.
        /// </summary>
        public static IExpr GetExpr(ExprType exprType, byte[] data, int offset)
        {
            switch (exprType)
            {
                // The arithmetic, shift and bitwise cases each hold the new object in a local
                // before returning it. This behaves the same as returning it directly, as the
                // later cases do.
                case ExprType.Add:
                    var addExpr = new AddExpr(data, offset);
                    return addExpr;
                case ExprType.Substract:
                    var substractExpr = new SubstractExpr(data, offset);
                    return substractExpr;
                case ExprType.Multiply:
                    var multiplyExpr = new MultiplyExpr(data, offset);
                    return multiplyExpr;
                case ExprType.Divide:
                    var divideExpr = new DivideExpr(data, offset);
                    return divideExpr;
                case ExprType.LeftShift:
                    var leftShiftExpr = new LeftShiftExpr(data, offset);
                    return leftShiftExpr;
                case ExprType.RightShift:
                    var rightShiftExpr = new RightShiftExpr(data, offset);
                    return rightShiftExpr;
                case ExprType.BitAnd:
                    var bitAndExpr = new BitAndExpr(data, offset);
                    return bitAndExpr;
                case ExprType.BitOr:
                    var bitOrExpr = new BitOrExpr(data, offset);
                    return bitOrExpr;
                case ExprType.BitXor:
                    var bitXorExpr = new BitXorExpr(data, offset);
                    return bitXorExpr;
                case ExprType.BitNot:
                    var bitNotExpr = new BitNotExpr(data, offset);
                    return bitNotExpr;
                case ExprType.Negative:
                    var negativeExpr = new NegativeExpr(data, offset);
                    return negativeExpr;
                case ExprType.Modulo:
                    var moduloExpr = new ModuloExpr(data, offset);
                    return moduloExpr;
                // The Bool tags map one to one onto their own classes, so any new tag needs a
                // matching case here.
                case ExprType.BoolAnd:
                    var boolAndExpr = new BoolAndExpr(data, offset);
                    return boolAndExpr;
                case ExprType.BoolOr:
                    var boolOrExpr = new BoolOrExpr(data, offset);
                    return boolOrExpr;
                case ExprType.BoolXor:
                    var boolXorExpr = new BoolXorExpr(data, offset);
                    return boolXorExpr;
                case ExprType.BoolNot:
                    var boolNotExpr = new BoolNotExpr(data, offset);
                    return boolNotExpr;
                case ExprType.BoolEqual:
                    var boolEqualExpr = new BoolEqualExpr(data, offset);
                    return boolEqualExpr;
                case ExprType.BoolLess:
                    var boolLessExpr = new BoolLessExpr(data, offset);
                    return boolLessExpr;
                case ExprType.BoolGreater:
                    var boolGreaterExpr = new BoolGreaterExpr(data, offset);
                    return boolGreaterExpr;
                // The number, float and symbol tags and the abs, ceil, floor and round tags are
                // built the same way as the operators.
                case ExprType.Number:
                    return new NumberExpr(data, offset);
                case ExprType.Float:
                    return new FloatExpr(data, offset);
                // The tag name Symnol is used as it stands and maps to SymbolExpr.
                case ExprType.Symnol:
                    return new SymbolExpr(data, offset);
                case ExprType.Abs:
                    return new AbsExpr(data, offset);
                case ExprType.Ceil:
                    return new CeilExpr(data, offset);
                case ExprType.Floor:
                    return new FloorExpr(data, offset);
                case ExprType.Round:
                    return new RoundExpr(data, offset);
                // Any tag without a case throws ArgumentOutOfRangeException naming the exprType
                // parameter. This includes a number cast to ExprType that matches none of the
                // listed values.
                default:
                    throw new ArgumentOutOfRangeException("exprType");
            }
        }
    }
}
