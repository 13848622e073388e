/*
 * Compiles a copy from an expander port into a port that is not an expander port into one
 * M_QCI_EXPyToPx macro call. Supports requires two single variables that both have type
 * IOExpanderIO but sit on opposite sides of IsExpanderPort. CreateInstance copies them, and
 * CollectInformation records their config ids. Codegen resolves only the source to a row and pin
 * and passes the destination PortValue unchanged.
 */
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignExpPortToPort : IOperandCommand
    {
        // Formula: Port = ExpPort
        public Operand Lhs; // Port
        public Operand Rhs; // ExpPort

        public INyasmCode Codegen(System.IServiceProvider provider)
        {
            var ioExp = provider.GetService<IIoExpanderService>();

            int rhsRow, rhsPin;
            // Only the source is an expander port, so it is the only operand that needs row and
            // pin coordinates.
            ioExp.TryGetCodegenParam(Rhs.PortValue, out rhsRow, out rhsPin);

            return new NyasmCommand("M_QCI_EXPyToPx",
                            Lhs.PortValue.AsExpression(), // Destination Port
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
            // The casts are unchecked, so this relies on Supports having accepted the same
            // expression first.
            var assign = target as AssignExpression;
            var lhs = assign.Lhs as SingleVariableExpression;
            var rhs = assign.Rhs as SingleVariableExpression;

            return new AssignExpPortToPort
            {
                Lhs = lhs.Op,
                Rhs = rhs.Op
            };
        }

        /// <summary>
        /// The destination must have type IOExpanderIO but a PortValue that IsExpanderPort rejects.
        /// That is why Codegen passes the destination directly instead of resolving a row and pin
        /// for it.
        /// </summary>
        public bool Supports(IExpression target)
        {
            var assign = target as AssignExpression;
            if (assign == null) return false;

            var lhs = assign.Lhs as SingleVariableExpression;
            var rhs = assign.Rhs as SingleVariableExpression;
            if (lhs == null || rhs == null) return false;
            
            // Accept only port = exp
            if (lhs.Op.Type != SymbolType.IOExpanderIO || IoExpanderHelper.IsExpanderPort(lhs.Op.PortValue)) return false;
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
