using System;

using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    /// <summary>
    /// Represents a command that generates code for an equal condition , which means R8Bit = Bit.
    /// </summary>
    class Reg8BitEqualDataCondition : AbstractBinaryOperandCondition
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

            // A single bit of an 8-bit register is compared only with a 1-bit constant. The bit
            // operand may appear on either side.
            return (equalExpr.Op1.Type == SymbolType.RegisterVariable8BitMask && equalExpr.Op2.Type == SymbolType.NumberConstant && equalExpr.Op2.BitWidth == 1)
                || (equalExpr.Op1.Type == SymbolType.NumberConstant && equalExpr.Op1.BitWidth == 1 && equalExpr.Op2.Type == SymbolType.RegisterVariable8BitMask);
        }

        /// <summary>
        /// Creates an instance of this comand.
        /// </summary>
        /// <param name="expr">Target expression.</param>
        /// <returns>Created instance.</returns>
        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            // The register bit is normalised into Op1 and the constant into Op2, which is what
            // Codegen relies on.
            BinaryEqualExpression equalExpr = expr as BinaryEqualExpression;

            // R8Bit = Const , no need to swap.
            if (equalExpr.Op1.Type == SymbolType.RegisterVariable8BitMask)
                return new Reg8BitEqualDataCondition() { Op1 = equalExpr.Op1, Op2 = equalExpr.Op2 };

            // R8Bit = Const , need to swap.
            return new Reg8BitEqualDataCondition() { Op1 = equalExpr.Op2, Op2 = equalExpr.Op1 };
        }

        /// <summary>
        /// Generates the NY assembly code.
        /// </summary>
        /// <param name="provider">ServiceProvider.</param>
        /// <returns>INyasmCode instance that represents the NY assembly code.</returns>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService registerService = provider.GetService<IRegisterService>();
            // The page is looked up under the register name plus "l", while the macro is passed
            // the bare name and the bit index.
            Register register = registerService.GetRegisterByName(this.Op1.RegisterValue + "l");
            // Here the size argument comes before FBG, unlike the pin and port jumps, which start
            // with FBG.
            INyasmCode command = new NyasmCommand("M_QCI_JmpVarbEquBit"
                , new NyasmExpressionCollection()
                    .Add(FirmwareApi.Var8Bit
                        , this.FBG
                        , register.Page.AsExpression()
                        , this.Op1.RegisterValue.AsExpression()
                        , this.Op1.RegisterBitValue.AsExpression()
                        , this.Op2.NumberValue.AsExpression())
                    .Add(PathUtils.ConvertToPathParameter(provider, this.TruePath)));

            return command;
        }
    }
}
