/*
 * Emits M_QCI_VarXorVar for an XOR of two 8-bit variables into an 8-bit variable. Every operand
 * here is a Variable8, so all three are passed through RegisterValue.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Implementation of assigning <code>var8(x) = var8(y) XOR var8(z)</code>
    /// </summary>
    class AssignReg8XorReg8ToReg8 : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Variable8;
        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Variable8;

        public override SymbolType RequiredTargetType { get; } = SymbolType.Variable8;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // FirmwareApi.Var8Bit comes first, before the target and the two sources, which is the
            // same layout the variable-XOR-number forms use for M_QCI_VarXorDat.
            NyasmCommand cb = new NyasmCommand(
                "M_QCI_VarXorVar",
                new[]{
                    FirmwareApi.Var8Bit,
                    TargetOp.RegisterValue.AsExpression(),
                    SourceOp1.RegisterValue.AsExpression(),
                    SourceOp2.RegisterValue.AsExpression()
                });

            return cb;
        }
    }
}
