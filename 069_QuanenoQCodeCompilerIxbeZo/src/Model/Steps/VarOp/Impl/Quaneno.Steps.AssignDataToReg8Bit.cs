/*
 * Sets one bit of an 8-bit Var register to a constant. The target operand carries both the
 * register and a bit index. Validate allows only 0 or 1, and Codegen emits M_QCI_BitToVarb with
 * Var8Bit.
 */
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// 비트에 데이터 쓰기
    /// </summary>
    internal class AssignDataToReg8Bit : AbstractSingleOperandAssignCommand, INY4plusOperandCommand
    {
        /// <inheritdoc />
        protected override SymbolType RequiredTargetOpType
        {
            get { return SymbolType.Reg8Bit; }
        }

        /// <inheritdoc />
        protected override SymbolType RequiredSourceOpType
        {
            get { return SymbolType.Const; }
        }

        /// <inheritdoc />
        public override IOperandCommand CreateInstance(IExpression ex)
        {
            // Needs an AssignExpression with a SingleVariableExpression on each side; otherwise an
            // as cast is null and reading Op throws.
            return new AssignDataToReg8Bit()
            {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
            };
        }

        /// <inheritdoc />
        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Any value other than exactly 0 or 1, for example 2, adds Q7677. The 4-bit bit form
            // reports Q7429 instead.
            if (SourceOp.NumberValue != 0 && SourceOp.NumberValue != 1)
            {
                ec.Add(this.SourceOp.Location, QCodeErrorId.Q7677);
            }
        }

        /// <inheritdoc />
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // The register and the bit index both come from TargetOp. AssignDataToRegBit uses the
            // same mnemonic with Var4Bit.
            return new NyasmCommand("M_QCI_BitToVarb", FirmwareApi.Var8Bit,
                  this.TargetOp.RegisterValue.AsExpression(),
                  this.TargetOp.RegisterBitValue.AsExpression(),
                  this.SourceOp.NumberValue.AsExpression());
        }
    }
}
