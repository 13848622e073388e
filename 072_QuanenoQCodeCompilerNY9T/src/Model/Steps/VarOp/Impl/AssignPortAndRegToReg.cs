/*
 * Compiles a register assigned a binary operation of a port and a register to the Ri_Px_AND_Rj
 * Nyasm command; the sources are accepted in either written order.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY9T.Services;

    using System;


    internal class AssignPortAndRegToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredSourceOp1Type { get; } = NY9TSymbolType.PORT;
        public override NY9TSymbolType RequiredSourceOp2Type { get; } = NY9TSymbolType.REGISTER;
        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.REGISTER;

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();
            IRegisterService registerService = provider.GetService<IRegisterService>();

            // The register service supplies pages for both registers. The source register is in
            // SourceOp2 because the base class orders the sources as PORT then REGISTER.
            Register targetRegister = registerService.GetRegisterByName(this.TargetOp.RegisterValue);
            Register sourceRegister = registerService.GetRegisterByName(this.SourceOp2.RegisterValue);

            // The three rows below are the target page and name, the source port, and the source
            // register page and name.
            return new NyasmCommand(
                "Ri_Px_AND_Rj",
                new INyasmExpression[]  
                    {
                        CodegenHelper.AsPageExpression(targetRegister.Page), CodegenHelper.AsExpression(this.TargetOp.RegisterValue), 
                        CodegenHelper.AsExpression(this.SourceOp1.PortValue), 
                        CodegenHelper.AsPageExpression(sourceRegister.Page), CodegenHelper.AsExpression(this.SourceOp2.RegisterValue)
                    });
        }
    }
}
