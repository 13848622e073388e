/*
 * Compiles a strict greater-than test between two registers into an M_QCI_JmpVarGtVar jump.
 * Supports accepts it only when both sides are registers, and CreateInstance copies them in order.
 * Codegen resolves a page for each register and emits the pages and names of both before the
 * TruePath parameters.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Linq;
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
    class Reg8GreaterReg8Condition : AbstractBinaryOperandConditionalCommand
    {

        protected override bool Supports(Quaneno.QCode.Compiler.Model.IBinaryCompareExpression expr)
        {
            if (!(expr is Quaneno.QCode.Compiler.Model.BinaryGreaterExpression))
            {
                return false;
            }
            Quaneno.QCode.Compiler.Model.BinaryGreaterExpression binaryOperandCondition = expr as Quaneno.QCode.Compiler.Model.BinaryGreaterExpression;
            // A register against a number does not match here; that shape is matched by
            // Reg8GreaterDataCondition's check instead.
            return binaryOperandCondition.Op1.Type == SymbolType.Register && binaryOperandCondition.Op2.Type == SymbolType.Register;
        }
        public override Quaneno.QCode.Compiler.Model.IOperandCommand CreateInstance(Quaneno.QCode.Compiler.Model.IExpression expr)
        {
            var condition = expr as Quaneno.QCode.Compiler.Model.BinaryGreaterExpression;
            // Operand order is preserved because Op1 must be the left side of >; a swap would test
            // the opposite relation.
            return new Reg8GreaterReg8Condition { Op1 = condition.Op1, Op2 = condition.Op2 };
        }
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();
            var regService = provider.GetService<IRegisterService>();
            var targetReg = regService.GetRegisterByName(Op1.RegisterValue + "l");
            // The second register's page is looked up separately, so each operand carries its own
            // page in the command.
            var opReg = regService.GetRegisterByName(Op2.RegisterValue + "l");
            return new NyasmCommand("M_QCI_JmpVarGtVar",
                new INyasmExpression[]{
                CodegenHelper.AsExpression(1), FBG, CodegenHelper.AsExpression(targetReg.Page), CodegenHelper.AsExpression(Op1.RegisterValue), CodegenHelper.AsExpression(opReg.Page), CodegenHelper.AsExpression(Op2.RegisterValue)
                }.Concat(
                PathUtils.ConvertToPathParameter(provider, TruePath)
                ));
        }
    }
}
