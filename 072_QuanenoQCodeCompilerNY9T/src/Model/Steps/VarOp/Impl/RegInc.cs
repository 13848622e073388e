/*
 * Emits the Ri_Inc Nyasm command for a unary operation whose target is a REGISTER operand. The
 * command has two arguments: the page of the register found under the target's bare name, followed
 * by that name.
 */
using Quaneno.QCode.Compiler.Model;
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    class RegInc : AbstractUnaryOperationCommand
    {
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();
            IRegisterService registerService = provider.GetService<IRegisterService>();

            // Despite its H suffix, regTargetH is the whole register, found by the unsuffixed
            // name.
            Register regTargetH = registerService.GetRegisterByName(TargetOp.RegisterValue);
            
            return new NyasmCommand("Ri_Inc", new INyasmExpression[]{
                CodegenHelper.AsPageExpression(regTargetH.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue)
            });
        }

        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.REGISTER;
    }
}
