/*
 * Emits the NY45 NOT_Ri command for a plain Reg target. The register service supplies the target's
 * page, which is passed before the register name.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    /// <summary>
    ///     指令NOT
    ///     Reg1 = NOT Reg1 或者 Reg1 = NOT Reg2
    /// </summary>
    internal class NotReg : AbstractUnaryOperationCommand
    {
        public override SymbolType RequiredTargetType => SymbolType.Reg;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();

            var optSevice = provider.GetService<IOptionService>();
            // The target is looked up by its plain name, with no h or l suffix, and only its page
            // is used.
            var reg1 = regService.GetRegisterByName(TargetOp.RegisterValue);
            return new NyasmCommand("NOT_Ri",
                CodegenHelper.AsPageExpression(reg1.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue));
        }
    }
}
