/*
 * Compiles an assignment of the form expander port = expander port minus a register into one
 * M_QCI_EXPySubVar macro call that uses the 8-bit width selector. Supports screens the expression
 * tree first. CreateInstance then copies the destination and both subtraction operands into a new
 * instance, and CollectInformation records their config ids. Codegen resolves both expander ports
 * to row and pin pairs through the IO expander service before it builds the command.
 */
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignExpPortSubReg8ToExpPort : IOperandCommand
    {
        // Formula: Exp = ExpPort - Reg8
        public Operand Target;
        public Operand Lhs; // ExpPort
        public Operand Rhs; // Reg8

        public INyasmCode Codegen(System.IServiceProvider provider)
        {
            var ioExp = provider.GetService<IIoExpanderService>();

            int rhsRow, rhsPin;
            // rhsRow and rhsPin hold the row and pin of Target, the destination expander port, and
            // the macro receives them first as the result location.
            ioExp.TryGetCodegenParam(Target.PortValue, out rhsRow, out rhsPin);

            int lhsRow, lhsPin;
            ioExp.TryGetCodegenParam(Lhs.PortValue, out lhsRow, out lhsPin);

            // The argument order is the width selector, then the destination row and pin, then the
            // source expander row and pin, and last the number of the register that is subtracted.
            return new NyasmCommand("M_QCI_EXPySubVar",
                    FirmwareApi.Var8Bit, // preload
                    rhsRow.AsExpression(), rhsPin.AsExpression(), // Exp
                    lhsRow.AsExpression(), lhsPin.AsExpression(), // Expander to subtract from
                    Rhs.RegisterValue.AsExpression()); // Reg8 to subtract
        }

        public void CollectInformation(System.IServiceProvider provider)
        {
            var cfg = provider.GetService<IProgramConfigService>();
            // Each operand can yield several config ids. All of them are flattened, and each is
            // set on the program configuration service.
            foreach (var configId in new[] { Target, Lhs, Rhs }.SelectMany(o => o.GetConfigId())) cfg.Set(configId);
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            // These casts are not checked, so call this only after Supports returned true for the
            // same expression; otherwise a null cast result throws when its Op is read.
            var assign = target as AssignExpression;
            var lhs = assign.Lhs as SingleVariableExpression;
            var rhs = assign.Rhs as IBinaryOperationExpression;

            return new AssignExpPortSubReg8ToExpPort
            {
                Target = lhs.Op,
                Lhs = rhs.Lhs,
                Rhs = rhs.Rhs
            };
        }

        /// <summary>
        /// Each failed cast or type test returns false, so other IOperandCommand implementations
        /// can claim the expression. For example, exp1 = exp2 - r passes only when exp1 and exp2
        /// are IOExpanderIO symbols whose port values are expander ports and r has type Port8Bit.
        /// </summary>
        public bool Supports(IExpression target)
        {
            var assign = target as AssignExpression;
            if (assign == null) return false;

            var lhs = assign.Lhs as SingleVariableExpression;
            if (lhs == null) return false;

            var rhs = assign.Rhs as IBinaryOperationExpression;
            if (rhs == null) return false;

            // Accept only exp destinations
            if (lhs.Op.Type != SymbolType.IOExpanderIO || !IoExpanderHelper.IsExpanderPort(lhs.Op.PortValue)) return false;

            // Accept only [exp subtract ...]
            if (rhs.Lhs.Type != SymbolType.IOExpanderIO || !IoExpanderHelper.IsExpanderPort(rhs.Lhs.PortValue)) return false;

            // Reg8 to be subtracted
            if (rhs.Rhs.Type != SymbolType.Port8Bit) return false;

            return true;
        }

        /// <summary>
        /// There is no extra validation, so every form that Supports accepts reports no errors
        /// here.
        /// </summary>
        public void Validate(IErrorCollect ec, System.IServiceProvider provider)
        {
        }
    }
}
