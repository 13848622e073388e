using System;

using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    /// <summary>
    /// Represents a command that generates code for an equal condition , which means Port = Data.
    /// </summary>
    class PortEqualDataCondition : AbstractBinaryOperandCondition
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

            // No bit width is checked here, so any numeric constant is accepted against a whole
            // port.
            return (equalExpr.Op1.Type == SymbolType.PortVariable && equalExpr.Op2.Type == SymbolType.NumberConstant)
                || (equalExpr.Op1.Type == SymbolType.NumberConstant && equalExpr.Op2.Type == SymbolType.PortVariable);
        }

        /// <summary>
        /// Creates an instance of this comand.
        /// </summary>
        /// <param name="expr">Target expression.</param>
        /// <returns>Created instance.</returns>
        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            // The port is normalised into Op1 and the constant into Op2, which is what Codegen
            // relies on.
            BinaryEqualExpression equalExpr = expr as BinaryEqualExpression;

            // Port = Const , no need to swap.
            if (equalExpr.Op1.Type == SymbolType.PortVariable)
                return new PortEqualDataCondition() { Op1 = equalExpr.Op1, Op2 = equalExpr.Op2 };

            // Port = Const , need to swap.
            return new PortEqualDataCondition() { Op1 = equalExpr.Op2, Op2 = equalExpr.Op1 };
        }

        /// <summary>
        /// Generates the NY assembly code.
        /// </summary>
        /// <param name="provider">ServiceProvider.</param>
        /// <returns>INyasmCode instance that represents the NY assembly code.</returns>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // The equal form passes 15 as an extra argument between the port and the constant,
            // which the not-equal form does not. The two argument lists therefore differ in
            // length.
            INyasmCode command = new NyasmCommand("M_QCI_JmpPxEquDat"
                , new NyasmExpressionCollection()
                    .Add(this.FBG
                        , this.Op1.PortValue.AsExpression()
                        , 15.AsExpression()
                        , this.Op2.NumberValue.AsExpression())
                    .Add(PathUtils.ConvertToPathParameter(provider, this.TruePath)));

            return command;
        }
    }
}
