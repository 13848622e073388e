/*
 * Compiles writing a register's value to a whole port, with no Validate override. Codegen looks up
 * the register's page by its plain name. It then emits M_QCI_VarToPx in the Var4Bit form, with the
 * port, a constant 0, the page and the register name.
 */
using System;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class AssignRegToPort : AbstractAssignCommand
    {
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.Port; }
        }

        public override SymbolType RequiredSourceType
        {
            get { return SymbolType.REGISTER; }
        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();

            // The 0 argument is the same for every register; only the port, the page and the name
            // vary between statements.
            var sourceReg = regService.GetRegisterByName(SourceOp.RegisterValue);

            return new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCommand
            (
                "M_QCI_VarToPx",
                FirmwareApi.Var4Bit,
                CodegenHelper.AsExpression(TargetOp.PortValue),
                CodegenHelper.AsExpression(0),
                CodegenHelper.AsExpression(sourceReg.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue)
            );
        }
    }
}
