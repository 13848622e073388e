/*
 * Compiles a two-operand register expression into a register target. All three operands are
 * required to be registers, through the binary-operand base class. Codegen resolves the page of
 * each of the three registers by its plain name and emits one M_QCI_VarSubVar command in the
 * Var4Bit form.
 */
using System;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System.IO.Compression;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class AssignRegSubRegToReg : AbstractBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get { return SymbolType.REGISTER; }
        }

        public override SymbolType RequiredSourceOp2Type
        {
            get { return SymbolType.REGISTER; }
        }

        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER; }
        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();
            var regService = provider.GetService<IRegisterService>();

            var targetReg = regService.GetRegisterByName(TargetOp.RegisterValue);
            var sourceOp1 = regService.GetRegisterByName(SourceOp1.RegisterValue);
            var sourceOp2 = regService.GetRegisterByName(SourceOp2.RegisterValue);

            // Arguments run as page-and-name pairs: the target first, then SourceOp1, then
            // SourceOp2. Keeping SourceOp1 before SourceOp2 preserves the operand order of the
            // statement in the emitted command.
            return new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCommand
            (
                "M_QCI_VarSubVar",
                FirmwareApi.Var4Bit,
                CodegenHelper.AsExpression(targetReg.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(sourceOp1.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                CodegenHelper.AsExpression(sourceOp2.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue)
            );
        }
    }
}
