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
    internal class AssignExpPortXorDataToReg8 : IOperandCommand
    {
        /// <summary>
        /// Target 8-bit register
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
            // Only the source is a port; the target is a register, so just one index and port pair
            // is looked up.
            IIoExpanderService service = provider.GetService<IIoExpanderService>();
            int lhsIndex, lhsPort;
            service.TryGetCodegenParam(this.Lhs.PortValue, out lhsIndex, out lhsPort);
            // Var8Bit selects the 8-bit register form of the shared EXPxXorDat macro; the other
            // register class uses the same macro with Var4Bit.
            return new NyasmCommand(
                "M_QCI_EXPxXorDat",
                new INyasmExpression[]
                {
                    FirmwareApi.Var8Bit,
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
            // Registers config ids from target, port and constant so the expander and register
            // settings are in place before code is emitted.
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
            // Relies on Supports having matched this expression; the casts would throw a null
            // reference otherwise.
            AssignExpression exp = target as AssignExpression;
            SingleVariableExpression lhs = exp.Lhs as SingleVariableExpression;
            IBinaryOperationExpression ope = exp.Rhs as IBinaryOperationExpression;
            // Normalises operand order: the port always ends in Lhs and the constant in Rhs,
            // whichever side it was written on.
            if (ope.Lhs.Type == SymbolType.Port)
            {
                return new AssignExpPortXorDataToReg8 { Target = lhs.Op, Lhs = ope.Lhs, Rhs = ope.Rhs };
            }

            return new AssignExpPortXorDataToReg8 { Target = lhs.Op, Lhs = ope.Rhs, Rhs = ope.Lhs };
        }

        /// <summary>
        /// Validates the <see cref="IExpression"/> object can be supported.
        /// </summary>
        /// <param name="target">AST of single operation.</param>
        /// <returns>True when the target is support by this instance.</returns>
        public bool Supports(IExpression target)
        {
            // Matches "reg8 = expanderPort ^ number" in either operand order.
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

            // The target must be exactly Reg8; the 4-bit Reg form is handled by
            // AssignExpPortXorDataToReg.
            if (lhs.Op.Type != SymbolType.Reg8)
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
            // The constant must fit in 8 bits to match an 8-bit register target, so 255 passes and
            // 256 is reported to ec.
            ParameterRules.Apply(ParameterRules.Bitwidth(ParameterRules.OfType(SymbolType.Number), 8), this.Rhs)
                .PopulateTo(ec);
        }
    }
}
