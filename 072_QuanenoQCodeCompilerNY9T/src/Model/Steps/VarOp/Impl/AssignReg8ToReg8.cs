/*
 * Copies an 8-bit register into another 8-bit register with one Xi_Xj command. Each register is
 * resolved into its high and low halves by appending "h" and "l" for the page lookups. The command
 * receives a page and name pair for every half, target first.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    internal class AssignReg8ToReg8 : AbstractSingleOperandAssignCommand
    {
        protected override NY9TSymbolType RequiredTargetOpType => NY9TSymbolType.REGISTER8;

        protected override NY9TSymbolType RequiredSourceOpType => NY9TSymbolType.REGISTER8;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();

            // The target halves are looked up first. Their pages fill the first two page slots of
            // the command.
            var ttargetregh = regService.GetRegisterByName(TargetOp.RegisterValue + "h");
            var ttargetregl = regService.GetRegisterByName(TargetOp.RegisterValue + "l");

            // The source halves are resolved the same way, giving four lookups in all.
            var regh = regService.GetRegisterByName(SourceOp.RegisterValue+"h");
            var regl = regService.GetRegisterByName(SourceOp.RegisterValue + "l");


            // The order is target high, target low, source high, source low, each as a page
            // followed by a name.
            return new NyasmCommand("Xi_Xj", CodegenHelper.AsPageExpression(ttargetregh.Page), 
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(ttargetregl.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "L"),
                CodegenHelper.AsPageExpression(regh.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(regl.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue + "L")
                );
        }
    }
}
