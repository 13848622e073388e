/*
 * Handles a greater-or-equal test between two registers and emits a M_QCI_JmpVarGeqVar macro call
 * that jumps along TruePath. Supports requires both operands to be Register symbols, and
 * CreateInstance keeps their source order. Codegen resolves a page for each register
 * independently, reading Op1 and Op2 separately from the register service.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
    internal class RegGreaterEqualRegCondition : AbstractBinaryOperandConditionalCommand
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryGreaterOrEqualExpression)) return false;

            BinaryGreaterOrEqualExpression bexpr = expr as BinaryGreaterOrEqualExpression;

            // A register compared with a number is matched by RegGreaterEqualDataCondition's
            // Supports instead.
            return bexpr.Op1.Type == SymbolType.Register && bexpr.Op2.Type == SymbolType.Register;
        }

        #region IOperandCommand 成员

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            return new RegGreaterEqualRegCondition() { Op1 = (expr as BinaryGreaterOrEqualExpression).Op1, Op2 = (expr as BinaryGreaterOrEqualExpression).Op2 };
        }

        #endregion

        #region IOperandCommand 成员

        #endregion

        #region IOperandCommand 成员


        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService option = provider.GetService<IOptionService>();
            IRegisterService regsvc = provider.GetService<IRegisterService>();

            Register op1reg = regsvc.GetRegisterByName(Op1.RegisterValue);
            Register op2reg = regsvc.GetRegisterByName(Op2.RegisterValue);

            // The list opens with FirmwareApi.Var4Bit and FBG, then the page and name for Op1,
            // followed by the page and name for Op2. This keeps the left operand's pair ahead of
            // the right's.
            var expr = new NyasmExpressionCollection().Add(new INyasmExpression[]{ FirmwareApi.Var4Bit, this.FBG, 
                CodegenHelper.AsExpression(op1reg.Page), 
                CodegenHelper.AsExpression(Op1.RegisterValue), 
                CodegenHelper.AsExpression(op2reg.Page), 
                CodegenHelper.AsExpression(Op2.RegisterValue)})
                .Add(PathUtils.ConvertToPathParameter(provider, TruePath));
            return new NyasmCommand("M_QCI_JmpVarGeqVar", expr);
        }


        #endregion
    }
}
