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
    internal class AssignExpPortXorDataToExpPort : IOperandCommand
    {
        /// <summary>
        /// Target I/O expander Port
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
            // The expander service splits each port operand into an expander index and a port
            // number on that expander; both pairs are passed to the macro.
            IIoExpanderService service = provider.GetService<IIoExpanderService>();
            int targetIndex, targetPort;
            // The bool result of TryGetCodegenParam is ignored, so if lookup fails the out values
            // are whatever the service assigned, and they are emitted as they are.
            service.TryGetCodegenParam(this.Target.PortValue, out targetIndex, out targetPort);
            int lhsIndex, lhsPort;
            service.TryGetCodegenParam(this.Lhs.PortValue, out lhsIndex, out lhsPort);
            // Argument order is target index, target port, source index, source port, constant;
            // the macro reads them by position.
            return new NyasmCommand(
                "M_QCI_EXPyXorDat",
                new INyasmExpression[]
                {
                    targetIndex.AsExpression(),
                    targetPort.AsExpression(),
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
            // Every operand, the constant included, is asked for its config ids, so any expander
            // the statement touches is marked as needed before code generation.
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
            // Casts are unchecked because this is only called after Supports returned true for the
            // same expression.
            AssignExpression exp = target as AssignExpression;
            SingleVariableExpression lhs = exp.Lhs as SingleVariableExpression;
            IBinaryOperationExpression ope = exp.Rhs as IBinaryOperationExpression;
            // XOR is commutative, so "p = 3 ^ q" and "p = q ^ 3" both become Lhs = port q, Rhs =
            // 3. Only IsExpanderPort is tested here, which works because Supports required the other
            // side to be a Number.
            if (ope.Lhs.IsExpanderPort())
            {
                return new AssignExpPortXorDataToExpPort { Target = lhs.Op, Lhs = ope.Lhs, Rhs = ope.Rhs };
            }

            return new AssignExpPortXorDataToExpPort { Target = lhs.Op, Lhs = ope.Rhs, Rhs = ope.Lhs };
        }

        /// <summary>
        /// Validates the <see cref="IExpression"/> object can be supported.
        /// </summary>
        /// <param name="target">AST of single operation.</param>
        /// <returns>True when the target is support by this instance.</returns>
        public bool Supports(IExpression target)
        {
            // Accepts only "expanderPort = expanderPort ^ number" in either operand order;
            // anything else falls through to other command models.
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

            if (!lhs.Op.IsExpanderPort())
            {
                return false;
            }

            // Both operand orders are accepted here; CreateInstance swaps them back into
            // port-first order.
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
        }
    }
}
