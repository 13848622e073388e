/*
 * Generates Ri_Rj_AND_Data for a 4-bit register target, a 4-bit register as first source and an
 * immediate as second source. Each register's page comes from the register service and is emitted
 * just before its name.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    /// <summary>
    ///     A command which assigns a 4-bit register AND'ed with a data to a 4-bit register.
    /// </summary>
    internal class AssignRegAndDataToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp2Type { get;  }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();

            // Both registers are looked up by their full names, with no h or l suffix as in the
            // 8-bit forms. The immediate goes last and has no page.
            var targetRegister = registerService.GetRegisterByName(TargetOp.RegisterValue);
            var sourceRegister = registerService.GetRegisterByName(SourceOp1.RegisterValue);

            return new NyasmCommand(
                "Ri_Rj_AND_Data",
                CodegenHelper.AsPageExpression(targetRegister.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsPageExpression(sourceRegister.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                CodegenHelper.AsExpression(SourceOp2.NumberValue));
        }

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Register;

        public override SymbolType RequiredTargetType { get; } = SymbolType.Register;
    }
}
