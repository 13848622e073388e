/*
 * Handles a less-than test between two registers and emits a M_QCI_JmpVarLtVar macro call that
 * jumps along TruePath. Supports requires Register symbols on both sides, and CreateInstance
 * copies them in source order. Codegen resolves each register's page before laying out the
 * arguments.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System;
using Quaneno.QCode.Compiler.VALRATRA.Services;
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
    internal class RegLessRegCondition : AbstractBinaryOperandConditionalCommand
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryLessExpression)) return false;

            BinaryLessExpression bexpr = expr as BinaryLessExpression;

            // Identifier operands are matched by Reg8LessReg8Condition's Supports instead, which
            // emits the same macro name.
            return bexpr.Op1.Type == SymbolType.Register && bexpr.Op2.Type == SymbolType.Register;
        }

        #region IOperandCommand 成员

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            // Expects an expression that Supports accepted; for another type each as-cast yields
            // null and reading Op1 throws.
            return new RegLessRegCondition()
            {
                Op1 = (expr as BinaryLessExpression).Op1,
                Op2 = (expr as BinaryLessExpression).Op2
            };
        }

        #endregion

        #region IOperandCommand 成员


        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService option = provider.GetService<IOptionService>();
            IRegisterService regsvc = provider.GetService<IRegisterService>();

            // Registers are looked up by their plain names. Reg8LessReg8Condition instead adds an
            // l suffix and passes 1 where this class passes FirmwareApi.Var4Bit.
            var regop1 = regsvc.GetRegisterByName(Op1.RegisterValue);
            var regop2 = regsvc.GetRegisterByName(Op2.RegisterValue);

            var expr = new NyasmExpressionCollection().Add(new INyasmExpression[]{ FirmwareApi.Var4Bit, this.FBG, 
                CodegenHelper.AsExpression(regop1.Page), 
                CodegenHelper.AsExpression(Op1.RegisterValue), 
                CodegenHelper.AsExpression(regop2.Page), 
                CodegenHelper.AsExpression(Op2.RegisterValue)})
                .Add(PathUtils.ConvertToPathParameter(provider, TruePath));
            return new NyasmCommand("M_QCI_JmpVarLtVar", expr);
        }



        #endregion
    }
}
