/*
 * Handles a not-equal test between a ByteAt operand and a one-bit number and emits a
 * M_QCI_JmpVarbNeqBit macro call that jumps along TruePath. It mirrors RegBitEqualDataCondition
 * step for step, apart from the expression type and the macro name. Either operand order is
 * accepted, CreateInstance moves the ByteAt side into Op1, and Codegen builds the same argument
 * layout.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
    internal class RegBitNotEqualDataCondition : AbstractBinaryOperandConditionalCommand
    {

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryNotEqualExpression)) return false;

            BinaryNotEqualExpression bexpr = expr as BinaryNotEqualExpression;

            // A number wider than one bit fails this check, so such comparisons are not claimed by
            // this class.
            return (bexpr.Op1.Type == SymbolType.ByteAt && bexpr.Op2.Type == SymbolType.Number && bexpr.Op2.BitWidth == 1) ||
                (bexpr.Op1.Type == SymbolType.Number && bexpr.Op1.BitWidth == 1 && bexpr.Op2.Type == SymbolType.ByteAt);
        }

        #region IOperandCommand 成员

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            BinaryNotEqualExpression bexpr = expr as BinaryNotEqualExpression;
            // Swapping keeps the meaning because not-equal is symmetric. Codegen depends on Op1
            // being the ByteAt operand and Op2 the number.
            if (bexpr.Op1.Type == SymbolType.ByteAt)
            {

                return new RegBitNotEqualDataCondition()
                {
                    Op1 = bexpr.Op1,
                    Op2 = bexpr.Op2,
                };
            }
            else
                return new RegBitNotEqualDataCondition()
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

            var regop1 = regsvc.GetRegisterByName(Op1.RegisterValue);

            // The arguments run in this order: a fixed 0, FBG, the register page, the register
            // name, the bit from RegisterBitValue, the one-bit number, then the TruePath
            // parameters.
            var expr = new NyasmExpressionCollection().Add(new INyasmExpression[]{ CodegenHelper.AsExpression(0), this.FBG,
                CodegenHelper.AsExpression(regop1.Page), 
                CodegenHelper.AsExpression(Op1.RegisterValue), 
                CodegenHelper.AsExpression(Op1.RegisterBitValue),
                CodegenHelper.AsExpression(Op2.NumberValue)})
                .Add(PathUtils.ConvertToPathParameter(provider, TruePath));

            return new NyasmCommand("M_QCI_JmpVarbNeqBit",expr);
        }


        #endregion
    }
}
