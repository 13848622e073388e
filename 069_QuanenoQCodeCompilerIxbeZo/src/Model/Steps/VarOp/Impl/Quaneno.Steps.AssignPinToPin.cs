/*
 * Copies one pin's level to another pin with a single M_QCI_PybToPxb instruction. CreateInstance
 * takes both pins from an assignment expression. Validate refuses a target pin whose IO-table
 * usage is reserved. Codegen emits the target port and Feet, followed by the source port and Feet.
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
    /// 핀 to 핀
    /// </summary>
    internal class AssignPinToPin : AbstractSingleOperandAssignCommand, INY4plusOperandCommand
    {
        /// <inheritdoc />
        protected override SymbolType RequiredTargetOpType
        {
            get { return SymbolType.Pin; }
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
            return new AssignPinToPin()
            {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
            };
        }

        /// <inheritdoc />
        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var ioInfo = provider.GetService<IIoPinService>().AsIoInfo();
            // Only the target pin is looked up, and the source pin is not checked here. A pin
            // missing from the table yields null and no error.
            var pinInfo = ioInfo.Pins.FirstOrDefault(o => o.Port == this.TargetOp.PinValue.Port && o.Feet == this.TargetOp.PinValue.Feet);

            if (pinInfo != null)
                if (IoPinHelper.ReservedUsages.Contains(pinInfo.Usage))
                    ec.Add(this.TargetOp.Location, QCodeErrorId.Q5397, pinInfo.ToString());
        }

        /// <inheritdoc />
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Target operands come before source operands, matching the target-first order of the
            // other commands here.
            return new NyasmCommand("M_QCI_PybToPxb",
                 TargetOp.PinValue.Port.AsExpression(),
                 TargetOp.PinValue.Feet.AsExpression(),
                 SourceOp.PinValue.Port.AsExpression(),
                 SourceOp.PinValue.Feet.AsExpression()
                 );
        }

    }


}
