using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    /// <summary>
    /// Rejects asm names that are built-in registers or reserved names.
    /// </summary>
    class AsmValidator : INy6Validator
    {
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            foreach (var asm in prog.Asms)
            {
                // A register name gets only the register error.
                if (BuiltinRegisterNameChecker.CheckIsRegister(asm.Key))
                    ec.Add(asm.Value.Location, QCodeErrorId.E_RegisterNotAllow);
                else if (QCodeReservedNames.Exists(asm.Value.Name))
                    ec.Add(asm.Value.Location, QCodeErrorId.E_ID_CONFLICT_WITH_KEYWORD, asm.Value.Name);
            }
        }
    }
}
