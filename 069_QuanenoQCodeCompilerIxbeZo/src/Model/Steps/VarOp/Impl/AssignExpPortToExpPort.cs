/*
 * Compiles a copy from one expander port to another into one M_QCI_EXPyToEXPx macro call with no
 * width selector. Supports requires both sides to be single expander-port variables, and
 * CreateInstance copies them. CollectInformation registers their config ids. Codegen resolves each
 * port to a row and pin through the IO expander service and emits the destination pair before the
 * source pair.
 */
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignExpPortToExpPort : IOperandCommand
    {
        // Formula: ExpPort = ExpPort
        public Operand Lhs;
        public Operand Rhs;

        public INyasmCode Codegen(System.IServiceProvider provider)
        {
            var ioExp = provider.GetService<IIoExpanderService>();

            int lhsRow, lhsPin;
            // The destination is resolved first, and its row and pin come first in the macro
            // arguments.
            ioExp.TryGetCodegenParam(Lhs.PortValue, out lhsRow, out lhsPin);

            int rhsRow, rhsPin;
            ioExp.TryGetCodegenParam(Rhs.PortValue, out rhsRow, out rhsPin);

            return new NyasmCommand("M_QCI_EXPyToEXPx",
                            lhsRow.AsExpression(), lhsPin.AsExpression(), // Destination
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
            // The casts are unchecked, so call this only after Supports accepted the same
            // expression; otherwise a null result throws when Op is read.
            var assign = target as AssignExpression;
            var lhs = assign.Lhs as SingleVariableExpression;
            var rhs = assign.Rhs as SingleVariableExpression;

            return new AssignExpPortToExpPort
            {
                Lhs = lhs.Op,
                Rhs = rhs.Op
            };
        }

        /// <summary>
        /// Both sides must be bare variables rather than expressions. Each must have type
        /// IOExpanderIO and a PortValue that IsExpanderPort accepts; exp1 = exp2 passes, while exp1
        /// = r fails at the second test.
        /// </summary>
        public bool Supports(IExpression target)
        {
            var assign = target as AssignExpression;
            if (assign == null) return false;

            var lhs = assign.Lhs as SingleVariableExpression;
            var rhs = assign.Rhs as SingleVariableExpression;
            if (lhs == null || rhs == null) return false;

            // Accept only exp = exp
            if (lhs.Op.Type != SymbolType.IOExpanderIO || !IoExpanderHelper.IsExpanderPort(lhs.Op.PortValue)) return false;
            if (rhs.Op.Type != SymbolType.IOExpanderIO || !IoExpanderHelper.IsExpanderPort(rhs.Op.PortValue)) return false;

            return true;
        }

        /// <summary>
        /// There is no extra validation, so accepted forms report no errors.
        /// </summary>
        public void Validate(IErrorCollect ec, System.IServiceProvider provider)
        {
        }
    }
}
