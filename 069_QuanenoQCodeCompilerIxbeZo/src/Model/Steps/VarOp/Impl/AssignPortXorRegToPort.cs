/*
 * Emits M_QCI_PyXorVar for a port-to-port XOR with a Variable as the second source, passing the
 * target port, the source port and the variable's register value in that order.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Implementation of assigning <code>py = px XOR var</code>
    /// </summary>
    class AssignPortXorRegToPort : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;
        /// <summary>
        /// The second source must be a Variable, and Codegen reads it through RegisterValue rather
        /// than PortValue to match.
        /// </summary>
        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Variable;

        public override SymbolType RequiredTargetType { get; } = SymbolType.Port;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            NyasmCommand cb = new NyasmCommand(
                "M_QCI_PyXorVar",
                new[]{
                    TargetOp.PortValue.AsExpression(),
                    SourceOp1.PortValue.AsExpression(),
                    SourceOp2.RegisterValue.AsExpression()
                });

            return cb;
        }
    }
}
