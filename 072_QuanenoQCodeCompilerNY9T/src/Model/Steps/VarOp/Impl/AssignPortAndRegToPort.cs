/*
 * Emits Px_Py_AND_Ri, assigning to a port the AND of a port and a register. The commutative base
 * class supplies the operands, and this class supplies the required types and the command.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    internal class AssignPortAndRegToPort : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredSourceOp1Type { get; } = NY9TSymbolType.PORT;
        public override NY9TSymbolType RequiredSourceOp2Type { get; } = NY9TSymbolType.REGISTER;
        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.PORT;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();
            var reigster = provider.GetService<IRegisterService>();

            // Only SourceOp2 is a register, so it is the only operand that needs a lookup, for its
            // page.
            var y = reigster.GetRegisterByName(this.SourceOp2.RegisterValue);

            // The argument order is the target port, the source port, then the register's page and
            // name.
            return new NyasmCommand("Px_Py_AND_Ri",
                CodegenHelper.AsExpression(this.TargetOp.PortValue),
                CodegenHelper.AsExpression(this.SourceOp1.PortValue),
                CodegenHelper.AsPageExpression(y.Page),
                CodegenHelper.AsExpression(this.SourceOp2.RegisterValue));
        }
    }
}
