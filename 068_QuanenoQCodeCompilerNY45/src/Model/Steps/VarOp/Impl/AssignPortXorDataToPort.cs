/*
 * Turns an assignment into a single XOR-with-data command whose target is a port, whose first
 * source is a port and whose second source is an integer. The three Required*Type properties
 * declare those operand types to the commutative binary-assignment base class. Codegen then builds
 * the command from the operands.
 */
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    class AssignPortXorDataToPort : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredTargetType { get; } = SymbolType.PORT;
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.PORT;
        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.INTEGER;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();
            // The operands are emitted in a fixed order: target port, source port, then the
            // number. AppendPrecharge is called on that list with the provider, so the result may
            // be extended before it becomes the command's argument list.
            return new NyasmCommand("Px_Py_XOR_Data", AppendPrecharge(new NyasmExpressionCollection().Add(
                    CodegenHelper.AsExpression(TargetOp.PortValue),
                    CodegenHelper.AsExpression(SourceOp1.PortValue),
                    CodegenHelper.AsExpression(SourceOp2.NumberValue)
                ), provider)
            );
        }
    }
}
