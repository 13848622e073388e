/*
 * Writes a constant to a register and emits M_QCI_DatToVar with the Var4Bit width flag, the
 * register and the value. Validate enforces the 4-bit ceiling.
 */
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// 레지스터에 데이터 쓰기
    /// </summary>
    internal class AssignDataToReg : AbstractSingleOperandAssignCommand, INY4plusOperandCommand
    {
        /// <inheritdoc />
        protected override SymbolType RequiredTargetOpType
        {
            get { return SymbolType.Reg; }
        }

        /// <inheritdoc />
        protected override SymbolType RequiredSourceOpType
        {
            get { return SymbolType.Const; }
        }

        /// <inheritdoc />
        public override IOperandCommand CreateInstance(IExpression ex)
        {
            // Both sides of the AssignExpression must be SingleVariableExpression, or an as cast
            // gives null and reading Op throws.
            return new AssignDataToReg()
            {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
            };
        }

        /// <inheritdoc />
        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Only values above 15 raise Q7677: 15 passes, while 16 is reported at the source's
            // location.
            if (SourceOp.NumberValue > 15)
            {
                ec.Add(this.SourceOp.Location, QCodeErrorId.Q7677);
            }
        }

        /// <inheritdoc />
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Uses the same mnemonic as AssignDataToReg8, which passes Var8Bit instead.
            return new NyasmCommand("M_QCI_DatToVar", FirmwareApi.Var4Bit, this.TargetOp.RegisterValue.AsExpression(), this.SourceOp.NumberValue.AsExpression());
        }
    }
}
