/*
 * Turns an assignment of a constant to a single pin into one M_QCI_BitToPxb instruction.
 * CreateInstance builds the command from an assignment expression. Validate checks the target pin
 * against the IO table from IIoPinService and checks the constant's range. Codegen emits the port,
 * the Feet value and the constant.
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
    /// 핀에 데이터 쓰기
    /// </summary>
    internal class AssignDataToPin : AbstractSingleOperandAssignCommand, INY4plusOperandCommand
    {
        /// <inheritdoc />
        protected override SymbolType RequiredTargetOpType
        {
            get { return SymbolType.Pin; }
        }

        /// <inheritdoc />
        protected override SymbolType RequiredSourceOpType
        {
            get { return SymbolType.Const; }
        }

        /// <inheritdoc />
        public override IOperandCommand CreateInstance(IExpression ex)
        {
            // The expression must be an AssignExpression with a SingleVariableExpression on each
            // side; otherwise an as cast yields null and reading Op throws a
            // NullReferenceException.
            return new AssignDataToPin()
            {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
            };
        }

        /// <inheritdoc />
        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var ioInfo = provider.GetService<IIoPinService>().AsIoInfo();
            // Matches the target on both Port and Feet. When no entry matches, pinInfo is null and
            // the reserved-usage check is skipped without an error.
            var pinInfo = ioInfo.Pins.FirstOrDefault(o => o.Port == this.TargetOp.PinValue.Port && o.Feet == this.TargetOp.PinValue.Feet);

            if (pinInfo != null)
                if (IoPinHelper.ReservedUsages.Contains(pinInfo.Usage))
                    ec.Add(this.TargetOp.Location, QCodeErrorId.Q5397, pinInfo.ToString());

            // The source must be a Const bounded by 0 and 1, and any rule failures are copied into
            // ec.
            ParameterRules.Apply(
                ParameterRules.Range(ParameterRules.OfType(SymbolType.Const), 0, 1, ""),
                new Operand[] { SourceOp }
                ).PopulateTo(ec);
        }

        /// <inheritdoc />
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_BitToPxb", 
                TargetOp.PinValue.Port.AsExpression(),
                 TargetOp.PinValue.Feet.AsExpression(),
                 SourceOp.NumberValue.AsExpression());
        }
    }
}
