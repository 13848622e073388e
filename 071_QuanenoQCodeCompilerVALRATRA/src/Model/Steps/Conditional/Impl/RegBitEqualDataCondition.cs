/*
 * Handles an equality test between a ByteAt operand and a one-bit number and emits a
 * M_QCI_JmpVarbEquBit macro call that jumps along TruePath. Supports accepts the two operands in
 * either order. CreateInstance puts the ByteAt operand in Op1 and the number in Op2. Codegen reads
 * the register, its bit and the number from those fixed slots.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
    internal class RegBitEqualDataCondition : AbstractBinaryOperandConditionalCommand
    {

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryEqualExpression)) return false;

            BinaryEqualExpression bexpr = expr as BinaryEqualExpression;

            // The number must have BitWidth 1, so only a single-bit value is compared against the
            // selected bit; wider numbers are rejected here.
            return (bexpr.Op1.Type == SymbolType.ByteAt && bexpr.Op2.Type == SymbolType.Number && bexpr.Op2.BitWidth == 1) ||
                (bexpr.Op1.Type == SymbolType.Number && bexpr.Op1.BitWidth == 1 && bexpr.Op2.Type == SymbolType.ByteAt);
        }

        #region IOperandCommand 成员

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            BinaryEqualExpression bexpr = expr as BinaryEqualExpression;
            // Equality is symmetric, so 1 == b swaps into Op1 = b, Op2 = 1.
            if (bexpr.Op1.Type == SymbolType.ByteAt)
            {

                return new RegBitEqualDataCondition()
                {
                    Op1 = bexpr.Op1,
                    Op2 = bexpr.Op2,
                };
            }
            else
                return new RegBitEqualDataCondition()
                {
                    Op1 = bexpr.Op2,
                    Op2 = bexpr.Op1,
                };

        }

        #endregion

        #region IOperandCommand 成员


        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService option = provider.GetService<IOptionService>();

            IRegisterService regsvc = provider.GetService<IRegisterService>();

            // Unlike the Reg8 conditions, the register name is looked up without a suffix.
            // RegisterBitValue follows the register name in the arguments to pick the bit.
            var regop1 = regsvc.GetRegisterByName(Op1.RegisterValue);

            var expr = new NyasmExpressionCollection().Add(new INyasmExpression[]{ CodegenHelper.AsExpression(0), this.FBG, 
                CodegenHelper.AsExpression(regop1.Page), 
                CodegenHelper.AsExpression(Op1.RegisterValue), 
                CodegenHelper.AsExpression(Op1.RegisterBitValue),
                CodegenHelper.AsExpression(Op2.NumberValue)})
                .Add(PathUtils.ConvertToPathParameter(provider, TruePath));

            
            return new NyasmCommand("M_QCI_JmpVarbEquBit", expr);
        }


        #endregion
    }
}
