/*
 * Handles port = port + register, with the sources in either order, and emits M_QCI_PyAddVar with
 * the target port, the source port and the register index.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.Model;
using System;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignPortAddRegToPort : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        /// <summary>
        /// The register always lands in SourceOp2 because its required type is RegisterIndex. So an
        /// expression written with the register first is still emitted as port, then register.
        /// </summary>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_PyAddVar",
                CodegenHelper.AsExpression(this.TargetOp.PortValue),
                CodegenHelper.AsExpression(this.SourceOp1.PortValue),
                CodegenHelper.AsExpression(this.SourceOp2.RegisterValue));
        }

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.RegisterIndex;

        public override SymbolType RequiredTargetType { get; } = SymbolType.Port;
    }
}
