/*
 * Generates an 8-bit left shift of a Reg8 register by a constant amount into a Reg8 target. Type
 * matching and the other command steps come from AbstractBinaryOperandAssignCommand; this class
 * only fixes the operand types and the macro call.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class AssignReg8LeftShiftDataToReg8 : AbstractBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        /// <summary>
        /// The value being shifted must be an 8-bit register.
        /// </summary>
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Reg8;

        /// <summary>
        /// The shift amount is a constant number.
        /// </summary>
        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Number;

        /// <summary>
        /// Result goes to an 8-bit register, which may be the same one as the source.
        /// </summary>
        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg8;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Arguments are width, target register, source register and the constant shift count
            // from NumberValue.
            return new NyasmCommand("M_QCI_VarLsDat", FirmwareApi.Var8Bit,
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                CodegenHelper.AsExpression(SourceOp2.NumberValue));
        }
    }
}
