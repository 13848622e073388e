using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY45
{
    /// <summary>
    /// Contains extension methods for convering <see cref="RegisterName"/> values
    /// to Nyasm expression values for use in code generation.
    /// </summary>
    internal static class RegisterNameHelper
    {
        /// <summary>
        /// Converts a <see cref="RegisterName"/> value to a nyasm register expression.
        /// </summary>
        public static INyasmExpression AsExpression(this RegisterName name) => CodegenHelper.AsExpression(name.ToString());
    }
}
