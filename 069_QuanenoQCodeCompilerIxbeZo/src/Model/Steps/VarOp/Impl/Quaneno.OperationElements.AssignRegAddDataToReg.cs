/*
 * Adds a number to a register and stores the sum in a register. It generates M_QCI_VarAddDat with
 * the Var4Bit width flag, followed by the target, the source register and the constant.
 */
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignRegAddDataToReg : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Reg;

        /// <summary>
        /// No initializer, so the second source's required kind is default(SymbolType); Codegen
        /// reads that operand through NumberValue.
        /// </summary>
        public override SymbolType RequiredSourceOp2Type { get; }

        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_VarAddDat",
                FirmwareApi.Var4Bit,
                TargetOp.RegisterValue.AsExpression(),
                SourceOp1.RegisterValue.AsExpression(),
                SourceOp2.NumberValue.AsExpression());
        }
    }
}
