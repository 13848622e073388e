/*
 * Compiles an assignment from an expander port into a register into one M_QCI_EXPxToVar macro call
 * that uses the 8-bit width selector. Supports requires two single variables: a destination of
 * type Port8Bit and an expander-port source. CreateInstance copies them, and CollectInformation
 * records their config ids. Codegen resolves the source to a row and pin and passes the
 * destination as a register number.
 */
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignExpPortToReg8 : IOperandCommand
    {
        // Formula: Reg8 = ExpPort
        public Operand Lhs; // Reg8
        public Operand Rhs; // ExpPort

        public INyasmCode Codegen(System.IServiceProvider provider)
        {
            var ioExp = provider.GetService<IIoExpanderService>();

            int rhsRow, rhsPin;
            // Only the source is an expander port, so it is the only operand resolved to row and
            // pin coordinates.
            ioExp.TryGetCodegenParam(Rhs.PortValue, out rhsRow, out rhsPin);

            // This uses the same macro as the 4-bit variant, and only the width selector differs.
            return new NyasmCommand("M_QCI_EXPxToVar",
                            FirmwareApi.Var8Bit, // preload
                            Lhs.RegisterValue.AsExpression(), // Destination 8-bit
                            rhsRow.AsExpression(), rhsPin.AsExpression()); // Source
        }

        public void CollectInformation(System.IServiceProvider provider)
        {
            var cfg = provider.GetService<IProgramConfigService>();
            // The ids of both operands are flattened, and each is set on the program configuration
            // service.
            foreach (var configId in new[] { Lhs, Rhs }.SelectMany(o => o.GetConfigId())) cfg.Set(configId);
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            // The casts are unchecked, so this depends on Supports having accepted the same
            // expression first.
            var assign = target as AssignExpression;
            var lhs = assign.Lhs as SingleVariableExpression;
            var rhs = assign.Rhs as SingleVariableExpression;

            return new AssignExpPortToReg8
            {
                Lhs = lhs.Op,
                Rhs = rhs.Op
            };
        }

        /// <summary>
        /// The destination must have type Port8Bit and the source must be an IOExpanderIO expander
        /// port. Any other combination returns false and is left for another command.
        /// </summary>
        public bool Supports(IExpression target)
        {
            var assign = target as AssignExpression;
            if (assign == null) return false;

            var lhs = assign.Lhs as SingleVariableExpression;
            var rhs = assign.Rhs as SingleVariableExpression;
            if (lhs == null || rhs == null) return false;

            // Accept only reg8 = exp
            if (lhs.Op.Type != SymbolType.Port8Bit) return false;
            if (rhs.Op.Type != SymbolType.IOExpanderIO || !IoExpanderHelper.IsExpanderPort(rhs.Op.PortValue)) return false;
            
            return true;
        }

        /// <summary>
        /// This does no validation, so accepted forms raise no errors.
        /// </summary>
        public void Validate(IErrorCollect ec, System.IServiceProvider provider)
        {
        }
    }
}
