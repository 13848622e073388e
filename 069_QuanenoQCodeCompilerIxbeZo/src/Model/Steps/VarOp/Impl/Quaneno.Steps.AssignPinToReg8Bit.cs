/*
 * Reads one pin into one bit of a Reg8Bit target via M_QCI_PxbToVarb. Here the pin is the source,
 * so Validate checks the source pin against the IO table. Codegen passes FirmwareApi.VarMix, the
 * target register and bit, and then the source port and Feet.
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
    internal class AssignPinToReg8Bit : AbstractSingleOperandAssignCommand, INY4plusOperandCommand
    {
        /// <inheritdoc />
        protected override SymbolType RequiredTargetOpType
        {
            get { return SymbolType.Reg8Bit; }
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
            return new AssignPinToReg8Bit()
            {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
            };
        }

        /// <inheritdoc />
        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var ioInfo = provider.GetService<IIoPinService>().AsIoInfo();
            // Looks up the source pin by Port and Feet. With no match, pinInfo is null and nothing
            // is reported.
            var pinInfo = ioInfo.Pins.FirstOrDefault(o => o.Port == this.SourceOp.PinValue.Port && o.Feet == this.SourceOp.PinValue.Feet);

            // A reserved usage adds Q5397 at the source operand's location, together with the
            // pin's text.
            if (pinInfo != null)
                if (IoPinHelper.ReservedUsages.Contains(pinInfo.Usage))
                    ec.Add(this.SourceOp.Location, QCodeErrorId.Q5397, pinInfo.ToString());
        }

        /// <inheritdoc />
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_PxbToVarb", FirmwareApi.VarMix,
                 TargetOp.RegisterValue.AsExpression(),
                 TargetOp.RegisterBitValue.AsExpression(), 
                 SourceOp.PinValue.Port.AsExpression(),
                 SourceOp.PinValue.Feet.AsExpression()
                 );
        }

    }
}
