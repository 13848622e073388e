/*
 * Compiles an equality test between two registers into an M_QCI_JmpVarEquVar jump. Supports
 * matches only when both operands are registers, and CreateInstance keeps them in source order.
 * Codegen resolves the page of each register, so the command carries a page and a name for both,
 * followed by the TruePath parameters.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Linq;
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
    class Reg8EqualReg8Condition : AbstractBinaryOperandConditionalCommand
    {

        protected override bool Supports(Quaneno.QCode.Compiler.Model.IBinaryCompareExpression expr)
        {
            if (!(expr is Quaneno.QCode.Compiler.Model.BinaryEqualExpression))
            {
                return false;
            }
            Quaneno.QCode.Compiler.Model.BinaryEqualExpression binaryOperandCondition = expr as Quaneno.QCode.Compiler.Model.BinaryEqualExpression;
            return binaryOperandCondition.Op1.Type == SymbolType.Register && binaryOperandCondition.Op2.Type == SymbolType.Register;
        }
        public override Quaneno.QCode.Compiler.Model.IOperandCommand CreateInstance(Quaneno.QCode.Compiler.Model.IExpression expr)
        {
            var condition = expr as Quaneno.QCode.Compiler.Model.BinaryEqualExpression;
            // No swap is needed since both operands are registers; Op1 and Op2 keep the
            // expression's order.
            return new Reg8EqualReg8Condition { Op1 = condition.Op1, Op2 = condition.Op2 };
        }
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();
            var regService = provider.GetService<IRegisterService>();
            var targetReg = regService.GetRegisterByName(Op1.RegisterValue + "l");
            // Each register's page is looked up separately by its name with "l" appended, so the
            // two operands can come from different pages.
            var opReg = regService.GetRegisterByName(Op2.RegisterValue + "l");
            // Operands are 1, FBG, Op1's page and name, then Op2's page and name.
            return new NyasmCommand("M_QCI_JmpVarEquVar",
                new INyasmExpression[]{
                CodegenHelper.AsExpression(1), FBG, CodegenHelper.AsExpression(targetReg.Page), CodegenHelper.AsExpression(Op1.RegisterValue), CodegenHelper.AsExpression(opReg.Page), CodegenHelper.AsExpression(Op2.RegisterValue)
            }.Concat(
            PathUtils.ConvertToPathParameter(provider, TruePath)
            ));
        }
    }
}
