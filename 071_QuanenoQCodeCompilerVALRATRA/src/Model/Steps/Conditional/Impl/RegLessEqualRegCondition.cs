/*
 * Handles a less-or-equal test between two registers and emits a M_QCI_JmpVarLeqVar macro call
 * that jumps along TruePath. The members appear in a different order than in the sibling classes,
 * but their roles are the same. Supports requires Register symbols on both sides, CreateInstance
 * copies them in source order, and Codegen resolves both pages.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
    internal class RegLessEqualRegCondition : AbstractBinaryOperandConditionalCommand
    {

        #region IOperandCommand 成员


        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService option = provider.GetService<IOptionService>();

            IRegisterService regsvc = provider.GetService<IRegisterService>();

            var regop1 = regsvc.GetRegisterByName(Op1.RegisterValue);
            var regop2 = regsvc.GetRegisterByName(Op2.RegisterValue);


            // The arguments run FirmwareApi.Var4Bit, FBG, Op1's page and name, Op2's page and
            // name, then the parameters PathUtils derives from TruePath.
            var expr = new NyasmExpressionCollection().Add(new INyasmExpression[]{ FirmwareApi.Var4Bit, this.FBG, 
                CodegenHelper.AsExpression(regop1.Page), 
                CodegenHelper.AsExpression(Op1.RegisterValue), 
                CodegenHelper.AsExpression(regop2.Page), 
                CodegenHelper.AsExpression(Op2.RegisterValue)})
                .Add(PathUtils.ConvertToPathParameter(provider, TruePath));

            return new NyasmCommand("M_QCI_JmpVarLeqVar", expr);
        }




        #endregion



        #region IOperandCommand 成员

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            return new RegLessEqualRegCondition() { Op1 = (expr as BinaryLessOrEqualExpression).Op1, Op2 = (expr as BinaryLessOrEqualExpression).Op2 };
        }

        #endregion

        #region IOperandCommand 成员

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryLessOrEqualExpression)) return false;

            BinaryLessOrEqualExpression bexpr = expr as BinaryLessOrEqualExpression;

            // Both sides must be registers; register against number is matched by
            // RegLessEqualDataCondition's Supports.
            return bexpr.Op1.Type == SymbolType.Register && bexpr.Op2.Type == SymbolType.Register;

        }

        #endregion
    }
}
