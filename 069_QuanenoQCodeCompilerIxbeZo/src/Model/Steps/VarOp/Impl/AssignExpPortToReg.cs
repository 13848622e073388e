/*
 * Compiles an assignment of the form 4-bit register = expander port into one M_QCI_EXPxToVar macro
 * call that uses the 4-bit width selector. Supports requires two single variables: a Reg4Bit
 * destination and an expander-port source. CreateInstance copies them, and CollectInformation
 * records their config ids. Codegen resolves the source to a row and pin and passes the
 * destination as a register number.
 */
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignExpPortToReg : IOperandCommand
    {
        // Formula: Reg = ExpPort
        public Operand Lhs; // Reg
        public Operand Rhs; // ExpPort

        public INyasmCode Codegen(System.IServiceProvider provider)
        {
            var ioExp = provider.GetService<IIoExpanderService>();

            int rhsRow, rhsPin;
            // The source is the only expander port, so it alone is resolved to row and pin
            // coordinates.
            ioExp.TryGetCodegenParam(Rhs.PortValue, out rhsRow, out rhsPin);

            // The arguments are the width selector, the destination register, and the source row
            // and pin.
            return new NyasmCommand("M_QCI_EXPxToVar",
                            FirmwareApi.Var4Bit, // preload
                            Lhs.RegisterValue.AsExpression(), // Destination 4-bit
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
            // The casts are unchecked, so call this only after Supports returned true for the same
            // expression.
            var assign = target as AssignExpression;
            var lhs = assign.Lhs as SingleVariableExpression;
            var rhs = assign.Rhs as SingleVariableExpression;

            return new AssignExpPortToReg
            {
                Lhs = lhs.Op,
                Rhs = rhs.Op
            };
        }

        /// <summary>
        /// The expression must be a bare assignment between two variables. For example, r4 = exp
        /// matches, while a destination of any other type returns false and is left for another
        /// command.
        /// </summary>
        public bool Supports(IExpression target)
        {
            var assign = target as AssignExpression;
            if (assign == null) return false;

            var lhs = assign.Lhs as SingleVariableExpression;
            var rhs = assign.Rhs as SingleVariableExpression;
            if (lhs == null || rhs == null) return false;

            // Accept only reg4 = exp
            if (lhs.Op.Type != SymbolType.Reg4Bit) return false;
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
