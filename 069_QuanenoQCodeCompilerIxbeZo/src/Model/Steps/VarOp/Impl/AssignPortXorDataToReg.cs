/*
 * Emits M_QCI_PxXorDat for a port XOR number whose result goes to a Variable. Unlike the
 * port-target form, the first argument is the target's register value rather than a port value.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Implementation of assigning <code>var = px XOR n</code>
    /// </summary>
    class AssignPortXorDataToReg : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;
        /// <summary>
        /// This has no initializer, so it holds SymbolType's default value; the second source is
        /// emitted from its NumberValue.
        /// </summary>
        public override SymbolType RequiredSourceOp2Type { get; }

        public override SymbolType RequiredTargetType { get; } = SymbolType.Variable;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            NyasmCommand cb = new NyasmCommand(
                "M_QCI_PxXorDat",
                new[]{
                    TargetOp.RegisterValue.AsExpression(),
                    SourceOp1.PortValue.AsExpression(),
                    SourceOp2.NumberValue.AsExpression()
                });

            return cb;
        }
    }
}
