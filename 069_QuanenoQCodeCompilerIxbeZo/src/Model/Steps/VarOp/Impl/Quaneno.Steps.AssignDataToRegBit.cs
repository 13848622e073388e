/*
 * Sets one bit of a 4-bit register to a constant. Validate restricts the value to 0 or 1, and
 * Codegen emits M_QCI_BitToVarb with Var4Bit, the register, its bit index and the value.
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
    internal class AssignDataToRegBit : AbstractSingleOperandAssignCommand, INY4plusOperandCommand
    {
        /// <inheritdoc />
        protected override SymbolType RequiredTargetOpType
        {
            get { return SymbolType.RegBit; }
        }

        /// <inheritdoc />
        protected override SymbolType RequiredSourceOpType
        {
            get { return SymbolType.Const; }
        }

        /// <inheritdoc />
        public override IOperandCommand CreateInstance(IExpression ex)
        {
            // Requires an AssignExpression with a SingleVariableExpression on each side; otherwise
            // an as cast yields null and reading Op throws.
            return new AssignDataToRegBit()
            {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
            };
        }

        /// <inheritdoc />
        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // A value such as 2 adds Q7429 at the source. The 8-bit bit form uses Q7677 for the
            // same case.
            if (SourceOp.NumberValue != 0 && SourceOp.NumberValue != 1)
            {
                ec.Add(this.SourceOp.Location, QCodeErrorId.Q7429);
            }
        }

        /// <inheritdoc />
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Both the register and the bit index are read from TargetOp; SourceOp only supplies
            // the value.
            return new NyasmCommand("M_QCI_BitToVarb", FirmwareApi.Var4Bit,
                  this.TargetOp.RegisterValue.AsExpression(),
                  this.TargetOp.RegisterBitValue.AsExpression(),
                  this.SourceOp.NumberValue.AsExpression());
        }
    }
}
