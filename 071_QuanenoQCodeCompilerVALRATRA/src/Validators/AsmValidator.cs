using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    /// <summary>
    /// Rejects asm names that are built-in registers or reserved names.
    /// </summary>
    class AsmValidator : INy7Validator
    {
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            foreach (var asm in prog.Asms)
            {
                // A register name gets only the register error; the reserved name check is
                // skipped for it.
                if (BuiltinRegisterNameChecker.CheckIsRegister(asm.Key))
                {
                    ec.Add(asm.Value.Location, QCodeErrorId.RCC_PATH_CANNT_BE_REGISTER, asm.Key);
                }
                else if (QCodeReservedNames.Exists(asm.Value.Name))
                {
                    ec.Add(asm.Value.Location, QCodeErrorId.RCC_SYMBOL_NAME_CONFLICT, asm.Value.Name);
                }
            }
        }
    }
}
