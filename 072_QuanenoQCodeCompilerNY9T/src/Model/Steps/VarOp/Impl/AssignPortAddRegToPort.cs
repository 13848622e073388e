/*
 * Compiles a port assigned the sum of a port and a register, in either written order, to the
 * Px_Py_Plus_Ri Nyasm command.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY9T.Services;

    using System;

    internal class AssignPortAddRegToPort : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredSourceOp1Type { get; } = NY9TSymbolType.PORT;
        public override NY9TSymbolType RequiredSourceOp2Type { get; } = NY9TSymbolType.REGISTER;

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            IOptionService option = provider.GetService<IOptionService>();
            IRegisterService registerService = provider.GetService<IRegisterService>();

            // Only the source register needs a lookup, for its page; the target here is a port and
            // is emitted without one.
            var r = registerService.GetRegisterByName(this.SourceOp2.RegisterValue);

            // Argument order is target port, source port, source register page, then source
            // register name.
            return new NyasmCommand(
                "Px_Py_Plus_Ri",
                new INyasmExpression[] { CodegenHelper.AsExpression(this.TargetOp.PortValue), CodegenHelper.AsExpression(this.SourceOp1.PortValue), CodegenHelper.AsPageExpression(r.Page), CodegenHelper.AsExpression(this.SourceOp2.RegisterValue) });
        }

        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.PORT;
    }

}
