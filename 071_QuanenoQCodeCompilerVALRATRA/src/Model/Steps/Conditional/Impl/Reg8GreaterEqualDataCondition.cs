/*
 * Compiles a greater-or-equal test of a register against a number into an M_QCI_JmpVarGeqDat jump.
 * Supports checks the expression type and that the register is on the left, and CreateInstance
 * copies the operands unchanged. Codegen looks up the register page and builds 1, FBG, the page,
 * the register name and the number, then the TruePath parameters.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Linq;
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
    class Reg8GreaterEqualDataCondition : AbstractBinaryOperandConditionalCommand
    {

        protected override bool Supports(Quaneno.QCode.Compiler.Model.IBinaryCompareExpression expr)
        {
            if (!(expr is Quaneno.QCode.Compiler.Model.BinaryGreaterOrEqualExpression))
            {
                return false;
            }
            Quaneno.QCode.Compiler.Model.BinaryGreaterOrEqualExpression binaryOperandCondition = expr as Quaneno.QCode.Compiler.Model.BinaryGreaterOrEqualExpression;
            // The number-first form, a number on the left of >= with a register on the right, is
            // rejected here.
            return binaryOperandCondition.Op1.Type == SymbolType.Register && binaryOperandCondition.Op2.Type == SymbolType.NUMBER;
        }
        public override Quaneno.QCode.Compiler.Model.IOperandCommand CreateInstance(Quaneno.QCode.Compiler.Model.IExpression expr)
        {
            var condition = expr as Quaneno.QCode.Compiler.Model.BinaryGreaterOrEqualExpression;
            // No swap is made: Op1 stays the register and Op2 the number, as Supports required.
            return new Reg8GreaterEqualDataCondition { Op1 = condition.Op1, Op2 = condition.Op2 };
        }
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();
            var regService = provider.GetService<IRegisterService>();
            // The register's page is fetched by its name with "l" appended.
            var targetReg = regService.GetRegisterByName(Op1.RegisterValue + "l");
            return new NyasmCommand("M_QCI_JmpVarGeqDat",
                new INyasmExpression[]{
                CodegenHelper.AsExpression(1), FBG, CodegenHelper.AsExpression(targetReg.Page), CodegenHelper.AsExpression(Op1.RegisterValue), CodegenHelper.AsExpression(Op2.NumberValue)
            }.Concat(
            PathUtils.ConvertToPathParameter(provider, TruePath)
            ));
        }
    }
}
