/*
 * Emits M_QCI_PxXorVar to store a port XOR variable result in a Variable, with arguments ordered
 * as target register, source port, source register.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Implementation of assigning <code>var = px XOR var</code> step
    /// </summary>
    class AssignPortXorRegToReg : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;
        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Variable;

        public override SymbolType RequiredTargetType { get; } = SymbolType.Variable;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Only SourceOp1 is read as a port; the target and the second source both go through
            // RegisterValue because both are required to be Variable operands.
            NyasmCommand cb = new NyasmCommand(
                "M_QCI_PxXorVar",
                new[]{
                    TargetOp.RegisterValue.AsExpression(),
                    SourceOp1.PortValue.AsExpression(),
                    SourceOp2.RegisterValue.AsExpression()
                });

            return cb;
        }
    }
}
