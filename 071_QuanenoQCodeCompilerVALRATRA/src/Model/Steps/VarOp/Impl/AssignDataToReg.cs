/*
 * Compiles an assignment of a constant to a register. Validate reports numbers above 15. Codegen
 * looks up the register's page and emits M_QCI_DatToVar in the Var4Bit form, with the page, the
 * register name and the value.
 */
using System;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class AssignDataToReg : AbstractAssignCommand
    {
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER; }
        }

        public override SymbolType RequiredSourceType
        {
            get { return SymbolType.NUMBER; }
        }

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Values above 15 are reported at the source operand's location, and 15 itself passes.
            if (SourceOp.NumberValue > 15)
            {
                ec.Add(SourceOp.Location, QCodeErrorId.OnlyZeroOrOneAllowedToAssignToRegister8Bit);
            }
        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optionsService = provider.GetService<IOptionService>();

            // The register service resolves the name only to find its page. The name itself is
            // also emitted as written.
            var targetReg = regService.GetRegisterByName(TargetOp.RegisterValue);

            return new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCommand
            (
                "M_QCI_DatToVar",
                FirmwareApi.Var4Bit,
                CodegenHelper.AsExpression(targetReg.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(SourceOp.NumberValue)
            );
        }
    }
}
