/*
 * Compiles an assignment whose destination is a register and whose value is an expander port minus
 * a register into one M_QCI_EXPxSubVar macro call with the 8-bit width selector. Supports filters
 * the tree, and CreateInstance copies the destination and both subtraction operands.
 * CollectInformation records their config ids. Codegen resolves only the source expander port to a
 * row and pin, because the destination and the subtrahend are passed as register numbers.
 */
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignExpPortSubReg8ToReg8 : IOperandCommand
    {
        // Formula: Reg8 = ExpPort - Reg8
        public Operand Target;
        public Operand Lhs; // ExpPort
        public Operand Rhs; // Reg8

        public INyasmCode Codegen(System.IServiceProvider provider)
        {
            var ioExp = provider.GetService<IIoExpanderService>();

            int lhsRow, lhsPin;
            // The minuend is the only expander port here, so it is the only operand turned into
            // row and pin coordinates.
            ioExp.TryGetCodegenParam(Lhs.PortValue, out lhsRow, out lhsPin);

            // The arguments are the width selector, the destination register, the source row and
            // pin, and the subtracted register.
            return new NyasmCommand("M_QCI_EXPxSubVar",
                        FirmwareApi.Var8Bit,
                        Target.RegisterValue.AsExpression(),
                        lhsRow.AsExpression(), lhsPin.AsExpression(), // Expander to subtract from
                        Rhs.RegisterValue.AsExpression()); // Reg8 to subtract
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
            // The casts are unchecked, so this depends on Supports having accepted the same
            // expression first.
            var assign = target as AssignExpression;
            var lhs = assign.Lhs as SingleVariableExpression;
            var rhs = assign.Rhs as IBinaryOperationExpression;

            return new AssignExpPortSubReg8ToReg8
            {
                Target = lhs.Op,
                Lhs = rhs.Lhs,
                Rhs = rhs.Rhs
            };
        }

        /// <summary>
        /// Both the destination and the subtrahend must have type Port8Bit. The minuend is checked
        /// with the Operand overload of IsExpanderPort rather than with an explicit IOExpanderIO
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

            // Accept only reg8 destinations
            if (lhs.Op.Type != SymbolType.Port8Bit) return false;

            // Accept only [exp - reg8]
            if (!IoExpanderHelper.IsExpanderPort(rhs.Lhs)) return false;

            // Reg8 to be subtracted
            if (rhs.Rhs.Type != SymbolType.Port8Bit) return false;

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
