/*
 * Rejects assembly entries whose key is a built-in register name. Entries that pass that test have
 * their name checked against the reserved names instead. An entry gets at most one of these two
 * errors.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
    class AsmValidator : INy45Validator
    {
        public void Validate(IErrorCollect ec, QCodeProgramOld prog)
        {
            foreach (var asm in prog.Asms)
            {
                if (BuiltinRegisterNameChecker.CheckIsRegister(asm.Key))
                {
                    ec.Add(asm.Value.Location, QCodeErrorId.E_RegisterNotAllow);
                }
                else
                {
                    ValidateName(ec, asm.Value);
                }
            }
        }

        private void ValidateName(IErrorCollect ec, QCodeAsm value)
        {
            if (QCodeReservedNames.Exists(value.Name))
            {
                ec.Add(value.Location, QCodeErrorId.E_ID_CONFLICT_WITH_KEYWORD, value.Name);
            }
        }
    }
}
