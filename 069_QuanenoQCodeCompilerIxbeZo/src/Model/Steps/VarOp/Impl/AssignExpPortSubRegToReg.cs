/*
 * Compiles an assignment of the form 4-bit register = expander port minus a 4-bit register into
 * one M_QCI_EXPxSubVar macro call that uses the 4-bit width selector. Supports filters the tree,
 * and CreateInstance copies the destination and both subtraction operands. CollectInformation
 * registers their config ids. Codegen resolves only the expander port to a row and pin and passes
 * the two registers as numbers.
 */
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignExpPortSubRegToReg : IOperandCommand
    {
        // Formula: Reg = ExpPort - Reg
        public Operand Target;
        public Operand Lhs; // ExpPort
        public Operand Rhs; // Reg

        public INyasmCode Codegen(System.IServiceProvider provider)
        {
            var ioExp = provider.GetService<IIoExpanderService>();

            int lhsRow, lhsPin;
            // Only the minuend is an expander port, so it is the only operand that needs row and
            // pin coordinates.
            ioExp.TryGetCodegenParam(Lhs.PortValue, out lhsRow, out lhsPin);

            // The arguments are the width selector, the destination register, the source row and
            // pin, and the subtracted register.
            return new NyasmCommand("M_QCI_EXPxSubVar",
                        FirmwareApi.Var4Bit, // preload
                        Target.RegisterValue.AsExpression(), // Destination
                        lhsRow.AsExpression(), lhsPin.AsExpression(),
                        Rhs.RegisterValue.AsExpression()); // Reg4 to subtract
        }

        public void CollectInformation(System.IServiceProvider provider)
        {
            var cfg = provider.GetService<IProgramConfigService>();
            // The ids of all three operands are flattened, and each is set on the program
            // configuration service.
            foreach (var configId in new[] { Target, Lhs, Rhs }.SelectMany(o => o.GetConfigId())) cfg.Set(configId);
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            // The casts are unchecked, so this relies on Supports having accepted the same
            // expression first.
            var assign = target as AssignExpression;
            var lhs = assign.Lhs as SingleVariableExpression;
            var rhs = assign.Rhs as IBinaryOperationExpression;

            return new AssignExpPortSubRegToReg
            {
                Target = lhs.Op,
                Lhs = rhs.Lhs,
                Rhs = rhs.Rhs
            };
        }

        /// <summary>
        /// Both the destination and the subtrahend must have type Reg4Bit. The minuend is checked
        /// through the Operand overload of IsExpanderPort rather than with a separate IOExpanderIO
        /// type test.
        /// </summary>
        public bool Supports(IExpression target)
        {
            var assign = target as AssignExpression;
            if (assign == null) return false;

            var lhs = assign.Lhs as SingleVariableExpression;
            if (lhs == null) return false;

            var rhs = assign.Rhs as IBinaryOperationExpression;
            if (rhs == null) return false;

            // Accept only reg4 destinations
            if (lhs.Op.Type != SymbolType.Reg4Bit) return false;

            // Accept only [exp - reg4]
            if (!IoExpanderHelper.IsExpanderPort(rhs.Lhs)) return false;

            // Reg4 to be subtracted
            if (rhs.Rhs.Type != SymbolType.Reg4Bit) return false;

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
