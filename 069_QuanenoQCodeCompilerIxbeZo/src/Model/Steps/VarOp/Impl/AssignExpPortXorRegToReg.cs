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
    internal class AssignExpPortXorRegToReg : IOperandCommand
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
        /// Register value to be xor'ed
        /// </summary>
        public Operand Rhs;

        /// <summary>
        /// Generates the codegen of the operation.
        /// </summary>
        /// <param name="provider">Service provider.</param>
        /// <returns>Optimized nyasm code.</returns>
        public INyasmCode Codegen(IServiceProvider provider)
        {
            // Resolves only the source port; the target and the operand are registers.
            IIoExpanderService service = provider.GetService<IIoExpanderService>();
            int lhsIndex, lhsPort;
            service.TryGetCodegenParam(this.Lhs.PortValue, out lhsIndex, out lhsPort);
            // Var4Bit means the target and the operand are both 4-bit Reg registers.
            return new NyasmCommand(
                "M_QCI_EXPxXorVar",
                new INyasmExpression[]
                {
                    FirmwareApi.Var4Bit,
                    this.Target.RegisterValue.AsExpression(),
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
            // Collects config ids from all three operands.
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
            // Relies on Supports having accepted the expression; casts are unchecked.
            AssignExpression exp = target as AssignExpression;
            IBinaryOperationExpression ope = exp.Rhs as IBinaryOperationExpression;
            AssignExpPortXorRegToReg ret = new AssignExpPortXorRegToReg { Target = (exp.Lhs as SingleVariableExpression).Op };
            // Puts the port in Lhs and the register in Rhs, whatever the written order.
            if (ope.Lhs.Type == SymbolType.Reg)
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
            // Matches "reg = expanderPort ^ reg" in either operand order; the Reg8 forms are
            // handled by the other classes.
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

            if (lhs.Op.Type != SymbolType.Reg)
            {
                return false;
            }

            if (ope.Lhs.Type == SymbolType.Reg && ope.Rhs.IsExpanderPort())
            {
                return true;
            }

            if (ope.Rhs.Type == SymbolType.Reg && ope.Lhs.IsExpanderPort())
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
