/*
 * Handles a not-equal comparison between two identifiers and emits a M_QCI_JmpVarNeqVar macro call
 * that jumps along TruePath. Supports selects the expression, and CreateInstance copies both
 * operands in source order. Codegen looks up each operand's register page before building the
 * arguments.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System.Xml.Serialization;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
    internal class Reg8NotEqualReg8Condition : AbstractBinaryOperandConditionalCommand
    {

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryNotEqualExpression)) return false;

            BinaryNotEqualExpression bexpr = expr as BinaryNotEqualExpression;

            // Only identifier against identifier is accepted; an identifier paired with a number
            // is matched by Reg8NotEqualDataCondition's Supports instead.
            return bexpr.Op1.Type == SymbolType.Identifier && bexpr.Op2.Type == SymbolType.Identifier;
        }

        #region IOperandCommand 成员

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            BinaryNotEqualExpression bexpr = expr as BinaryNotEqualExpression;
            return new Reg8NotEqualReg8Condition()
            {
                Op1 = bexpr.Op1,
                Op2 = bexpr.Op2,
            };
        }

        #endregion

        #region IOperandCommand 成员


        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService option = provider.GetService<IOptionService>();

            IRegisterService regsvc = provider.GetService<IRegisterService>();

            // Both lookups add an l suffix to the identifier, so x is resolved as xl. The macro
            // still receives each unsuffixed name right after its page.
            var regop1 = regsvc.GetRegisterByName(Op1.RegisterValue+"l");
            var regop2 = regsvc.GetRegisterByName(Op2.RegisterValue + "l");

            return new NyasmCommand("M_QCI_JmpVarNeqVar",
                new INyasmExpression[] { CodegenHelper.AsExpression(1), this.FBG, CodegenHelper.AsExpression(regop1.Page), CodegenHelper.AsExpression(Op1.RegisterValue),CodegenHelper.AsExpression(regop2.Page), CodegenHelper.AsExpression(Op2.RegisterValue) }
                .Concat(PathUtils.ConvertToPathParameter(provider, TruePath)));
        }




        #endregion
    }
}
