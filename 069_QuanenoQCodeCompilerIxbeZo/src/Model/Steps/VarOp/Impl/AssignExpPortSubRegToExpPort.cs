/*
 * Compiles an assignment of the form expander port = expander port minus a 4-bit register into one
 * M_QCI_EXPySubVar macro call that uses the 4-bit width selector. Supports screens the tree first.
 * CreateInstance then copies the destination and both subtraction operands, and CollectInformation
 * records their config ids. Codegen looks up the row and pin of both expander ports through the IO
 * expander service and passes the register as a plain number.
 */
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignExpPortSubRegToExpPort : IOperandCommand
    {
        // Formula: Exp = ExpPort - Reg
        public Operand Target;
        public Operand Lhs; // ExpPort
        public Operand Rhs; // Reg

        public INyasmCode Codegen(System.IServiceProvider provider)
        {
            var ioExp = provider.GetService<IIoExpanderService>();

            int rhsRow, rhsPin;
            // rhsRow and rhsPin receive the row and pin of Target, the destination, and the macro
            // takes them ahead of the source port.
            ioExp.TryGetCodegenParam(Target.PortValue, out rhsRow, out rhsPin);

            int lhsRow, lhsPin;
            ioExp.TryGetCodegenParam(Lhs.PortValue, out lhsRow, out lhsPin);

            // This uses the same macro as the 8-bit variant. Only the width selector differs,
            // because the subtrahend here has type Reg4Bit.
            return new NyasmCommand("M_QCI_EXPySubVar",
                    FirmwareApi.Var4Bit, // preload
                    rhsRow.AsExpression(), rhsPin.AsExpression(), // Exp
                    lhsRow.AsExpression(), lhsPin.AsExpression(), // Expander to subtract from
                    Rhs.RegisterValue.AsExpression()); // Reg4 to subtract
        }

        public void CollectInformation(System.IServiceProvider provider)
        {
            var cfg = provider.GetService<IProgramConfigService>();
            // The config ids of all three operands are flattened, and each is set on the program
            // configuration service.
            foreach (var configId in new[] { Target, Lhs, Rhs }.SelectMany(o => o.GetConfigId())) cfg.Set(configId);
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            // These casts are unchecked, so call this only after Supports returned true for the
            // same expression; otherwise reading Op on a null result throws.
            var assign = target as AssignExpression;
            var lhs = assign.Lhs as SingleVariableExpression;
            var rhs = assign.Rhs as IBinaryOperationExpression;

            return new AssignExpPortSubRegToExpPort
            {
                Target = lhs.Op,
                Lhs = rhs.Lhs,
                Rhs = rhs.Rhs
            };
        }

        /// <summary>
        /// Any failed cast or type test returns false, which leaves the expression for another
        /// command. For example, exp1 = exp2 - r matches only if both ports are IOExpanderIO
        /// symbols with expander port values and r has type Reg4Bit.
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

            // Reg4 to be subtracted
            if (rhs.Rhs.Type != SymbolType.Reg4Bit) return false;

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
