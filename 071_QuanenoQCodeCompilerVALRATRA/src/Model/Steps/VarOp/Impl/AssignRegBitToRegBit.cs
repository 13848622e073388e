/*
 * Compiles copying one register bit to another register bit, with no Validate override. Codegen
 * resolves both registers' pages by their plain names and emits M_QCI_VarbToVarb in the Var4Bit
 * form, with the target page, name and bit followed by the source page, name and bit.
 */
using System;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class AssignRegBitToRegBit : AbstractAssignCommand
    {
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER_BIT; }
        }

        public override SymbolType RequiredSourceType
        {
            get { return SymbolType.REGISTER_BIT; }
        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optionsService = provider.GetService<IOptionService>();

            // Neither lookup adds the "l" suffix. With plain registers on both sides the argument
            // is Var4Bit, whereas files with an 8-bit side pass VarMix or Var8Bit.
            var targetReg = regService.GetRegisterByName(TargetOp.RegisterValue);
            var sourceReg = regService.GetRegisterByName(SourceOp.RegisterValue);

            return new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCommand
            (
                "M_QCI_VarbToVarb",
                FirmwareApi.Var4Bit,
                CodegenHelper.AsExpression(targetReg.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(TargetOp.RegisterBitValue),
                CodegenHelper.AsExpression(sourceReg.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue),
                CodegenHelper.AsExpression(SourceOp.RegisterBitValue)
            );
        }
    }
}
