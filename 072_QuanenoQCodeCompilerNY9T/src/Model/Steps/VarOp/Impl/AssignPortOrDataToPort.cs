/*
 * Describes an assignment whose target and first source are ports and turns it into one
 * Px_Py_OR_Data assembler command. The command takes three arguments in order: the target port,
 * the source port and the second source's number.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    class AssignPortOrDataToPort : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.PORT;
        public override NY9TSymbolType RequiredSourceOp1Type { get; } = NY9TSymbolType.PORT;

        public override NY9TSymbolType RequiredSourceOp2Type
        {
            get;
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // SourceOp2 is read through NumberValue, not PortValue, so it is emitted as plain
            // data.
            return new NyasmCommand(
                    $"Px_Py_OR_Data",
                    CodegenHelper.AsExpression($"{TargetOp.PortValue}"),
                    CodegenHelper.AsExpression($"{SourceOp1.PortValue}"),
                    CodegenHelper.AsExpression($"{SourceOp2.NumberValue}")
                );
        }
    }
}
