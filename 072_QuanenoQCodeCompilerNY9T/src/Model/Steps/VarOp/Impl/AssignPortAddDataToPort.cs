/*
 * Compiles a port assigned the sum of a port and a number, in either written order, to the
 * Px_Py_Plus_Data Nyasm command.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY9T.Services;

    using System;

    internal class AssignPortAddDataToPort : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredSourceOp2Type { get; } = NY9TSymbolType.NUMBER;

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            // Arguments go target port, source port, then the number. The base class has already
            // put the port in SourceOp1 and the number in SourceOp2.
            return new NyasmCommand("Px_Py_Plus_Data", new INyasmExpression[] { CodegenHelper.AsExpression(this.TargetOp.PortValue), this.SourceOp1.PortValue.AsExpression(), this.SourceOp2.NumberValue.AsExpression() });
        }

        public override NY9TSymbolType RequiredSourceOp1Type { get; } = NY9TSymbolType.PORT;
        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.PORT;
    }

}
