/*
 * Handles a greater-than test of a register against a number and emits a M_QCI_JmpVarGtDat macro
 * call that jumps along TruePath. Supports requires the register on the left, so CreateInstance
 * copies the operands without reordering. Codegen reads the page of Op1's register before building
 * the arguments.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
    internal class RegGreaterDataCondition : AbstractBinaryOperandConditionalCommand
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryGreaterExpression)) return false;

            BinaryGreaterExpression bexpr = expr as BinaryGreaterExpression;

            // A number on the left is not accepted, since swapping the operands would turn
            // greater-than into less-than. This class therefore matches only register > number.
            return bexpr.Op1.Type == SymbolType.Register && bexpr.Op2.Type == SymbolType.Number;
        }

        #region IOperandCommand 成员

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            return new RegGreaterDataCondition() 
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

            // The register is looked up by its plain name, and its Page becomes the third macro
            // argument, ahead of the name and the number.
            Register resreg = regsvc.GetRegisterByName(Op1.RegisterValue);

            var expr = new NyasmExpressionCollection().Add(new INyasmExpression[]{ CodegenHelper.AsExpression(0), this.FBG, 
                CodegenHelper.AsExpression(resreg.Page), 
                CodegenHelper.AsExpression(Op1.RegisterValue), 
                CodegenHelper.AsExpression(Op2.NumberValue)})
                .Add(PathUtils.ConvertToPathParameter(provider, TruePath));
            return new NyasmCommand("M_QCI_JmpVarGtDat", expr);
        }

        #endregion
    }
}
