/*
 * Handles a greater-or-equal test of a register against a number and emits a M_QCI_JmpVarGeqDat
 * macro call that jumps along TruePath. Supports admits only a register on the left and a number
 * on the right, and CreateInstance copies them in that order. Codegen builds the arguments from
 * Op1's register page, its name and Op2's number.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
    internal class RegGreaterEqualDataCondition : AbstractBinaryOperandConditionalCommand
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryGreaterOrEqualExpression)) return false;

            BinaryGreaterOrEqualExpression bexpr = expr as BinaryGreaterOrEqualExpression;

            return bexpr.Op1.Type == SymbolType.Register && bexpr.Op2.Type == SymbolType.Number;
        }

        #region IOperandCommand 成员

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            // Expects an expression that Supports accepted; for another type the as-cast yields
            // null and reading Op1 throws.
            return new RegGreaterEqualDataCondition() { Op1 = (expr as BinaryGreaterOrEqualExpression).Op1, Op2 = (expr as BinaryGreaterOrEqualExpression).Op2 };
        }

        #endregion

        #region IOperandCommand 成员

        #endregion

        #region IOperandCommand 成员


        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService option = provider.GetService<IOptionService>();
            IRegisterService regsvc = provider.GetService<IRegisterService>();

            Register resreg = regsvc.GetRegisterByName(Op1.RegisterValue);
            // The first argument is a fixed 0, as in RegGreaterDataCondition, rather than the
            // FirmwareApi.Var4Bit used by the register-to-register conditions.
            var expr = new NyasmExpressionCollection().Add(new INyasmExpression[]{ CodegenHelper.AsExpression(0), this.FBG, 
                CodegenHelper.AsExpression(resreg.Page), 
                CodegenHelper.AsExpression(Op1.RegisterValue), CodegenHelper.AsExpression(Op2.NumberValue)})
                .Add(PathUtils.ConvertToPathParameter(provider, TruePath));
            return new NyasmCommand("M_QCI_JmpVarGeqDat", expr);
        }


        #endregion
    }
}
