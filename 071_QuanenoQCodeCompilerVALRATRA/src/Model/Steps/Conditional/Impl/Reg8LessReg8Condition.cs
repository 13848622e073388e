/*
 * Handles a less-than comparison whose two operands are both identifiers and turns it into one
 * M_QCI_JmpVarLtVar macro call that jumps along TruePath. Supports filters the expression.
 * CreateInstance copies its operands into a new instance. Codegen reads the register pages from
 * the register service and then builds the macro arguments.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System.Xml.Serialization;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
    internal class Reg8LessReg8Condition : AbstractBinaryOperandConditionalCommand
    {

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryLessExpression)) return false;

            BinaryLessExpression bexpr = expr as BinaryLessExpression;

            // Both sides must be Identifier symbols, so a number or register on either side leaves
            // this class unmatched.
            return bexpr.Op1.Type == SymbolType.Identifier && bexpr.Op2.Type == SymbolType.Identifier;
        }

        #region IOperandCommand 成员

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            // Expects an expression that Supports accepted; for any other type the as-cast yields
            // null and reading Op1 throws.
            BinaryLessExpression bexpr = expr as BinaryLessExpression;
            return new Reg8LessReg8Condition()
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

            // Each page comes from the register named by the identifier plus an l suffix, so an
            // identifier r1 is looked up as r1l. The macro still receives the unsuffixed name.
            var regop1 = regsvc.GetRegisterByName(Op1.RegisterValue + "l");
            var regop2 = regsvc.GetRegisterByName(Op2.RegisterValue + "l");

            return new NyasmCommand("M_QCI_JmpVarLtVar",
                new INyasmExpression[] { CodegenHelper.AsExpression(1), this.FBG, CodegenHelper.AsExpression(regop1.Page), CodegenHelper.AsExpression(Op1.RegisterValue), CodegenHelper.AsExpression(regop2.Page), CodegenHelper.AsExpression(Op2.RegisterValue) }
                .Concat(PathUtils.ConvertToPathParameter(provider, TruePath)));
        }




        #endregion
    }
}
