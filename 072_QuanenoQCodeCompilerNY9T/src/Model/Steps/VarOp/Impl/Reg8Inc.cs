/*
 * Emits the Xi_Inc Nyasm command for a unary operation whose target is a REGISTER8 operand.
 * Operand capture comes from AbstractUnaryOperationCommand. Codegen splits the target into its two
 * halves, taking pages from lowercase h and l lookups and emitting uppercase H and L names.
 */
using Quaneno.QCode.Compiler.Model;
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    class Reg8Inc : AbstractUnaryOperationCommand
    {
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();
            IRegisterService registerService = provider.GetService<IRegisterService>();

            // For a target named X, the pages come from registers Xh and Xl, and the arguments are
            // XH and XL.
            Register regTargetH = registerService.GetRegisterByName(TargetOp.RegisterValue + "h");
            Register regTargetL = registerService.GetRegisterByName(TargetOp.RegisterValue + "l");

            // Four arguments: high page and name, then low page and name.
            return new NyasmCommand("Xi_Inc", new INyasmExpression[]{
                CodegenHelper.AsPageExpression(regTargetH.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue +"H"),
                CodegenHelper.AsPageExpression(regTargetL.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue +"L")                                                
            });
        }

        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.REGISTER8;
    }
}
