/*
 * Writes a constant to a Var-kind target and emits M_QCI_DatToVar with the Var8Bit flag. Validate
 * runs the base checks first and then this class's own upper-bound test.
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
    internal class AssignDataToReg8 : AbstractSingleOperandAssignCommand, INY4plusOperandCommand
    {
        /// <inheritdoc />
        protected override SymbolType RequiredTargetOpType
        {
            get { return SymbolType.Var; }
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
            return new AssignDataToReg8()
            {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
            };
        }

        /// <inheritdoc />
        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // The base checks run first, so any errors they add reach ec before the range error.
            base.Validate(ec, provider);
            validate(ec, provider);
        }

        public void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // The limit is 0xFF, the largest 8-bit value: 255 passes, while 256 adds Q7677 at the
            // source location.
            if (SourceOp.NumberValue > 0xFF)
            {
                ec.Add(this.SourceOp.Location, QCodeErrorId.Q7677);
            }
        }

        /// <inheritdoc />
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Reads RegisterValue even though the target kind is Var. The only difference from
            // AssignDataToReg's output is the Var8Bit flag.
            return new NyasmCommand("M_QCI_DatToVar", FirmwareApi.Var8Bit, this.TargetOp.RegisterValue.AsExpression(), this.SourceOp.NumberValue.AsExpression());
        }
    }
}
