using System;

using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    /// <summary>
    /// Represents a command that generates code for pin equal condition , which means Pin = Data.
    /// </summary>
    class PinEqualDataCondition : AbstractBinaryOperandCondition
    {
        /// <summary>
        /// Checks if the command supports given conditional expression.
        /// </summary>
        /// <param name="expr">Expression instance.</param>
        /// <returns>True if supports, otherwise false.</returns>
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryEqualExpression))
                return false;

            BinaryEqualExpression equalExpr = expr as BinaryEqualExpression;

            // The constant must have a bit width of 1 because a pin holds a single bit. The pin
            // may appear on either side of the comparison.
            return (equalExpr.Op1.Type == SymbolType.PinVariable && equalExpr.Op2.Type == SymbolType.NumberConstant && equalExpr.Op2.BitWidth == 1)
                || (equalExpr.Op1.Type == SymbolType.NumberConstant && equalExpr.Op1.BitWidth == 1 && equalExpr.Op2.Type == SymbolType.PinVariable);
        }

        /// <summary>
        /// Creates an instance of this comand.
        /// </summary>
        /// <param name="expr">Target expression.</param>
        /// <returns>Created instance.</returns>
        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            // The pin is normalised into Op1 and the constant into Op2, which is what Codegen
            // relies on.
            BinaryEqualExpression equalExpr = expr as BinaryEqualExpression;

            // Pin = Const , no need to swap.
            if (equalExpr.Op1.Type == SymbolType.PinVariable)
                return new PinEqualDataCondition() { Op1 = equalExpr.Op1, Op2 = equalExpr.Op2 };

            // Pin = Const , need to swap.
            return new PinEqualDataCondition() { Op1 = equalExpr.Op2, Op2 = equalExpr.Op1 };
        }

        /// <summary>
        /// Generates the NY assembly code.
        /// </summary>
        /// <param name="provider">ServiceProvider.</param>
        /// <returns>INyasmCode instance that represents the NY assembly code.</returns>
        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
        {
            // The argument order is FBG, port, pin (Feet), bit value, and then the jump target.
            // FBG must be set before this runs.
            INyasmCode command = new NyasmCommand("M_QCI_JmpPxbEquBit"
                , new NyasmExpressionCollection() 
                    .Add(this.FBG
                        , this.Op1.PinValue.Port.AsExpression()
                        , this.Op1.PinValue.Feet.AsExpression()
                        , this.Op2.NumberValue.AsExpression())
                    .Add(PathUtils.ConvertToPathParameter(provider, this.TruePath)));

            return command;
        }
    }
}
