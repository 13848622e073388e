/*
 * Compiles copying one bit of an 8-bit register to a bit of another 8-bit register. It adds no
 * Validate override. Codegen resolves both pages through names with "l" appended and emits
 * M_QCI_VarbToVarb in the Var8Bit form: target page, name and bit first, then the same three
 * values for the source.
 */
using System;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class AssignReg8BitToReg8Bit : AbstractAssignCommand
    {
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER8_BIT; }
        }

        public override SymbolType RequiredSourceType
        {
            get { return SymbolType.REGISTER8_BIT; }
        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optionsService = provider.GetService<IOptionService>();

            // Both lookups need the suffix, so registers X and Y resolve their pages through Xl
            // and Yl, while X and Y are emitted as written.
            var targetReg = regService.GetRegisterByName(TargetOp.RegisterValue + "l");
            var sourceReg = regService.GetRegisterByName(SourceOp.RegisterValue + "l");

            return new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCommand
            (
                "M_QCI_VarbToVarb",
                FirmwareApi.Var8Bit,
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
