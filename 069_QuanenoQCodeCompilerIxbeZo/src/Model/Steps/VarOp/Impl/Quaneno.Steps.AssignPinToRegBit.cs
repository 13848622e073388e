/*
 * Reads one pin into one bit of a 4-bit register. Validate rejects a source pin whose IO-table
 * usage is reserved. Codegen emits M_QCI_PxbToVarb with Var4Bit, the target register and bit, and
 * then the source port and Feet.
 */
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// 핀 to 레지스터
    /// </summary>
    internal class AssignPinToRegBit : AbstractSingleOperandAssignCommand, INY4plusOperandCommand
    {
        /// <inheritdoc />
        protected override SymbolType RequiredTargetOpType
        {
            get { return SymbolType.RegBit; }
        }

        /// <inheritdoc />
        protected override SymbolType RequiredSourceOpType
        {
            get { return SymbolType.Pin; }
        }

        /// <inheritdoc />
        public override IOperandCommand CreateInstance(IExpression ex)
        {
            // Requires an AssignExpression with a SingleVariableExpression on each side; otherwise
            // an as cast is null and reading Op throws.
            return new AssignPinToRegBit()
            {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
            };
        }

        /// <inheritdoc />
        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var ioInfo = provider.GetService<IIoPinService>().AsIoInfo();
            // The source pin, not the target, is matched on Port and Feet. Unmatched pins give
            // null and pass, while a reserved usage adds Q5397 with the pin's text.
            var pinInfo = ioInfo.Pins.FirstOrDefault(o => o.Port == this.SourceOp.PinValue.Port && o.Feet == this.SourceOp.PinValue.Feet);

            if (pinInfo != null)
                if (IoPinHelper.ReservedUsages.Contains(pinInfo.Usage))
                    ec.Add(this.SourceOp.Location, QCodeErrorId.Q5397, pinInfo.ToString());
        }

        /// <inheritdoc />
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Matches AssignPinToReg8Bit's output except that the width flag is Var4Bit instead of
            // VarMix.
            return new NyasmCommand("M_QCI_PxbToVarb", FirmwareApi.Var4Bit,
                 TargetOp.RegisterValue.AsExpression(),
                 TargetOp.RegisterBitValue.AsExpression(),
                 SourceOp.PinValue.Port.AsExpression(),
                 SourceOp.PinValue.Feet.AsExpression()
                 );
        }

    }
}
