using System.Diagnostics;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional
{
    /// <summary>
    /// Debug checks on the operands a condition template was chosen for.
    /// </summary>
    internal static class ExpressionAssert
    {
        /// <summary>
        /// The operand must not be one of the random system variables, since the template emits
        /// its macro with the not-random flag.
        /// </summary>
        [Conditional("DEBUG")]
        public static void IsNonIsRandom(Operand op)
        {
            Debug.Assert(op == null || op.Type != SymbolType.SYSVAR || !op.RegisterValue.StartsWith("random"), "random operand in a not-random condition");
        }
    }
}
