/*
 * Handles a greater-than test between two registers and emits a M_QCI_JmpVarGtVar macro call that
 * jumps along TruePath. Supports requires Register symbols on both sides, and CreateInstance
 * copies them without reordering. Codegen looks up both registers' pages before laying out the
 * arguments.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
    internal class RegGreaterRegCondition : AbstractBinaryOperandConditionalCommand
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryGreaterExpression)) return false;


            BinaryGreaterExpression bexpr = expr as BinaryGreaterExpression;

            // Register against number is claimed by RegGreaterDataCondition's Supports; this class
            // takes only the two-register form.
            return bexpr.Op1.Type == SymbolType.Register && bexpr.Op2.Type == SymbolType.Register;
        }

        #region IOperandCommand 成员

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            return new RegGreaterRegCondition() 
            { 
                Op1 = (expr as BinaryGreaterExpression).Op1, 
                Op2 = (expr as BinaryGreaterExpression).Op2 
            };
        }

        #endregion

        #region IOperandCommand 成员


        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService option = provider.GetService<IOptionService>();

            IRegisterService regsvc = provider.GetService<IRegisterService>();

            Register op1reg = regsvc.GetRegisterByName(Op1.RegisterValue);
            Register op2reg = regsvc.GetRegisterByName(Op2.RegisterValue);

            // Op1's page and name come before Op2's, so the left operand's pair precedes the
            // right's. This is the same layout used by RegGreaterEqualRegCondition and
            // RegLessRegCondition.
            var expr = new NyasmExpressionCollection().Add(new INyasmExpression[]{ FirmwareApi.Var4Bit, this.FBG, 
                CodegenHelper.AsExpression(op1reg.Page), 
                CodegenHelper.AsExpression(Op1.RegisterValue), 
                CodegenHelper.AsExpression(op2reg.Page), 
                CodegenHelper.AsExpression(Op2.RegisterValue)})
                .Add(PathUtils.ConvertToPathParameter(provider, TruePath));
            return new NyasmCommand("M_QCI_JmpVarGtVar", expr);
        }


        #endregion
    }
}
