/*
 * Turns a register page into a Nyasm expression by passing its ToString text to
 * CodegenHelper.AsExpression.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY45
{
    static class RegisterPageHelper
    {
        public static INyasmExpression AsExpression(this RegisterPage page)
        {
            return CodegenHelper.AsExpression(page.ToString());
        }
    }
}
