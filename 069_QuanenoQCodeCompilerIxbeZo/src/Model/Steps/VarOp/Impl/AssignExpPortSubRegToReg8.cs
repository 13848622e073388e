/*
 * Compiles an assignment of the form 8-bit register = expander port minus a 4-bit register into
 * one M_QCI_EXPxSubVar macro call. It uses the mixed width selector because the destination and
 * subtrahend have different widths. Supports filters the tree, CreateInstance copies the three
 * operands, and CollectInformation records their config ids. Codegen resolves only the expander
 * port to a row and pin.
 */
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignExpPortSubRegToReg8 : IOperandCommand
    {
        // Formula: Reg8 = ExpPort - Reg4
        public Operand Target;
        public Operand Lhs; // ExpPort
        public Operand Rhs; // Reg4

        public INyasmCode Codegen(System.IServiceProvider provider)
        {
            var ioExp = provider.GetService<IIoExpanderService>();

            int lhsRow, lhsPin;
            // The minuend is the only expander port, so it alone is turned into row and pin
            // coordinates.
            ioExp.TryGetCodegenParam(Lhs.PortValue, out lhsRow, out lhsPin);

            // VarMix is chosen here where the same-width variants pass Var8Bit or Var4Bit,
            // matching a Reg8Bit destination paired with a Reg4Bit subtrahend.
            return new NyasmCommand("M_QCI_EXPxSubVar",
                        FirmwareApi.VarMix,
                        Target.RegisterValue.AsExpression(),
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
            // These casts are unchecked, so this depends on Supports having returned true for the
            // same expression.
            var assign = target as AssignExpression;
            var lhs = assign.Lhs as SingleVariableExpression;
            var rhs = assign.Rhs as IBinaryOperationExpression;

            return new AssignExpPortSubRegToReg8
            {
                Target = lhs.Op,
                Lhs = rhs.Lhs,
                Rhs = rhs.Rhs
            };
        }

        /// <summary>
        /// The destination must have type Reg8Bit and the subtrahend must have type Reg4Bit. For
        /// example, r8 = exp - r4 matches, but r4 = exp - r4 falls through to the 4-bit variant.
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
            if (lhs.Op.Type != SymbolType.Reg8Bit) return false;

            // Accept only [exp - reg4]
            if (!IoExpanderHelper.IsExpanderPort(rhs.Lhs)) return false;

            // Reg4 to be subtracted
            if (rhs.Rhs.Type != SymbolType.Reg4Bit) return false;

            return true;
        }

        /// <summary>
        /// This does no validation, so accepted forms report no errors.
        /// </summary>
        public void Validate(IErrorCollect ec, System.IServiceProvider provider)
        {
        }
    }
}
