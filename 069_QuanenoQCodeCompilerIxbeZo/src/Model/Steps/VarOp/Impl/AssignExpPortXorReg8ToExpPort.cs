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
    internal class AssignExpPortXorReg8ToExpPort : IOperandCommand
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
        /// 8-bit register value to be xor'ed
        /// </summary>
        public Operand Rhs;

        /// <summary>
        /// Generates the codegen of the operation.
        /// </summary>
        /// <param name="provider">Service provider.</param>
        /// <returns>Optimized nyasm code.</returns>
        public INyasmCode Codegen(IServiceProvider provider)
        {
            // Both target and source are expander ports, so each is resolved to an index and port
            // pair.
            IIoExpanderService service = provider.GetService<IIoExpanderService>();
            int targetIndex, targetPort;
            service.TryGetCodegenParam(this.Target.PortValue, out targetIndex, out targetPort);
            int lhsIndex, lhsPort;
            service.TryGetCodegenParam(this.Lhs.PortValue, out lhsIndex, out lhsPort);
            // Var8Bit describes the register operand Rhs, since the target here is a port and not
            // a register.
            return new NyasmCommand(
                "M_QCI_EXPyXorVar",
                new INyasmExpression[]
                {
                    FirmwareApi.Var8Bit,
                    targetIndex.AsExpression(),
                    targetPort.AsExpression(),
                    lhsIndex.AsExpression(),
                    lhsPort.AsExpression(),
                    this.Rhs.RegisterValue.AsExpression()
                });
        }

        /// <summary>
        /// Collect information necessary for operation.
        /// </summary>
        /// <param name="provider">Service provider.</param>
        public void CollectInformation(IServiceProvider provider)
        {
            // Collects config ids from the target port, the source port and the register.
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
            // Assumes Supports already accepted the expression; casts are not checked.
            AssignExpression exp = target as AssignExpression;
            IBinaryOperationExpression ope = exp.Rhs as IBinaryOperationExpression;
            AssignExpPortXorReg8ToExpPort ret = new AssignExpPortXorReg8ToExpPort { Target = (exp.Lhs as SingleVariableExpression).Op };
            // Tests for Reg8 rather than Port: if the register was written first, the operands are
            // swapped so the port ends in Lhs and the register in Rhs.
            if (ope.Lhs.Type == SymbolType.Reg8)
            {
                ret.Lhs = ope.Rhs;
                ret.Rhs = ope.Lhs;
            }
            else
            {
                ret.Lhs = ope.Lhs;
                ret.Rhs = ope.Rhs;
            }

            return ret;
        }

        /// <summary>
        /// Validates the <see cref="IExpression"/> object can be supported.
        /// </summary>
        /// <param name="target">AST of single operation.</param>
        /// <returns>True when the target is support by this instance.</returns>
        public bool Supports(IExpression target)
        {
            // Matches "expanderPort = expanderPort ^ reg8" in either operand order. No Validate
            // rule is needed because no constant is involved.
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

            // The target is checked both for Port type and for being an expander port, so a plain
            // Port target is rejected.
            if (lhs.Op.Type != SymbolType.Port || !lhs.Op.PortValue.IsExpanderPort())
            {
                return false;
            }

            if (ope.Lhs.Type == SymbolType.Reg8 && ope.Rhs.IsExpanderPort())
            {
                return true;
            }

            if (ope.Rhs.Type == SymbolType.Reg8 && ope.Lhs.IsExpanderPort())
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
