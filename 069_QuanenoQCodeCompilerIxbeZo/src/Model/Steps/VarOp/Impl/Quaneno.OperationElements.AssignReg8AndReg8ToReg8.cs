/*
 * Combines two Var-kind operands into a Var-kind target, emitting one M_QCI_VarAndVar instruction
 * over the target register and the first and second source registers.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignReg8AndReg8ToReg8 : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Var;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Var;

        public override SymbolType RequiredTargetType { get; } = SymbolType.Var;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // The Var8Bit argument is what separates this from AssignRegAndRegToReg, which sends
            // the same mnemonic with Var4Bit.
            return new NyasmCommand("M_QCI_VarAndVar",
                FirmwareApi.Var8Bit,
                TargetOp.RegisterValue.AsExpression(),
                SourceOp1.RegisterValue.AsExpression(),
                SourceOp2.RegisterValue.AsExpression());
        }
    }
}
