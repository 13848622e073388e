namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    using System;
    using System.Linq;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.IxbeZo.Services;
    using Quaneno.QCode.Compiler.Validators;

    /// <summary>
    /// Model class that supports assigning IO Expander port with xor operation.
    /// </summary>
    internal class AssignExpPortXorDataToReg : IOperandCommand
    {
        /// <summary>
        /// Target register
        /// </summary>
        public Operand Target;

        /// <summary>
        /// Source I/O expander Port
        /// </summary>
        public Operand Lhs;

        /// <summary>
        /// Constant number value to be xor'ed
        /// </summary>
        public Operand Rhs;

        /// <summary>
        /// Generates the codegen of the operation.
        /// </summary>
        /// <param name="provider">Service provider.</param>
        /// <returns>Optimized nyasm code.</returns>
        public INyasmCode Codegen(IServiceProvider provider)
        {
            // Same as the Reg8 variant except for the width selector and the constant width check.
            IIoExpanderService service = provider.GetService<IIoExpanderService>();
            int lhsIndex, lhsPort;
            service.TryGetCodegenParam(this.Lhs.PortValue, out lhsIndex, out lhsPort);
            // Var4Bit tells EXPxXorDat the target is a 4-bit register.
            return new NyasmCommand(
                "M_QCI_EXPxXorDat",
                new INyasmExpression[]
                {
                    FirmwareApi.Var4Bit,
                    this.Target.RegisterValue.AsExpression(),
                    lhsIndex.AsExpression(),
                    lhsPort.AsExpression(),
                    this.Rhs.NumberValue.AsExpression()
                });
        }

        /// <summary>
        /// Collect information necessary for operation.
        /// </summary>
        /// <param name="provider">Service provider.</param>
        public void CollectInformation(IServiceProvider provider)
        {
            // Collects config ids from all three operands, including the constant.
            IProgramConfigService service = provider.GetService<IProgramConfigService>();
            foreach (ConfigId id in new[] { this.Target, this.Lhs, this.Rhs }.SelectMany(o => o.GetConfigId()))
            {
                service.Set(id);
            }
        }

        /// <summary>
        /// Returns instance of model that supports current AST.
        /// </summary>
        /// <param name="target">AST to be supported.</param>
        /// <returns>Model that supports provided AST.</returns>
        public IOperandCommand CreateInstance(IExpression target)
        {
            // Only valid after Supports accepted the expression; the casts are not checked.
            AssignExpression exp = target as AssignExpression;
            SingleVariableExpression lhs = exp.Lhs as SingleVariableExpression;
            IBinaryOperationExpression ope = exp.Rhs as IBinaryOperationExpression;
            // Puts the port in Lhs and the constant in Rhs whatever the source order was.
            if (ope.Lhs.IsExpanderPort())
            {
                return new AssignExpPortXorDataToReg { Target = lhs.Op, Lhs = ope.Lhs, Rhs = ope.Rhs };
            }

            return new AssignExpPortXorDataToReg { Target = lhs.Op, Lhs = ope.Rhs, Rhs = ope.Lhs };
        }

        /// <summary>
        /// Validates the <see cref="IExpression"/> object can be supported.
        /// </summary>
        /// <param name="target">AST of single operation.</param>
        /// <returns>True when the target is support by this instance.</returns>
        public bool Supports(IExpression target)
        {
            // Matches "reg = expanderPort ^ number" in either operand order.
            AssignExpression exp = target as AssignExpression;
            if (exp == null)
            {
                return false;
            }

            SingleVariableExpression lhs = exp.Lhs as SingleVariableExpression;
            if (lhs == null)
            {
                return false;
            }

            IBinaryOperationExpression ope = exp.Rhs as IBinaryOperationExpression;
            if (ope == null)
            {
                return false;
            }

            // The target must be a plain Reg; Reg8 targets go to AssignExpPortXorDataToReg8.
            if (lhs.Op.Type != SymbolType.Reg)
            {
                return false;
            }

            if (ope.Lhs.IsExpanderPort() && ope.Rhs.Type == SymbolType.Number)
            {
                return true;
            }

            if (ope.Lhs.Type == SymbolType.Number && ope.Rhs.IsExpanderPort())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Validate the model with current parameter values and specified service provider.
        /// </summary>
        /// <param name="ec">Error collect target.</param>
        /// <param name="provider">Cook book provider for service fetching.</param>
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // The constant is limited to 4 bits for a 4-bit register, so 15 passes and 16 is
            // reported.
            ParameterRules.Apply(ParameterRules.Bitwidth(ParameterRules.OfType(SymbolType.Number), 4), this.Rhs)
                .PopulateTo(ec);
        }
    }
}
