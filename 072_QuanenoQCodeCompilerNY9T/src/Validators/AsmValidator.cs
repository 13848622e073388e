/*
 * Checks each entry in the program's asm map: if the key is a built-in register name, it reports
 * that error; otherwise it checks the entry's name against the reserved words.
 */
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;

namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    class AsmValidator : INY9TValidator
    {
        public void Validate(IErrorCollect ec, Model.QCodeProgram prog)
        {
            foreach (var asmPair in prog.Asms)
            {
                var asm = asmPair.Value;
                // The register test reads the dictionary key, but ValidateName reads the entry's
                // own Name, so an entry gets at most one of the two errors.
                if (!BuiltinRegisterNameChecker.CheckIsRegister(asmPair.Key))
                    ValidateName(ec, asm);
                else
                    ec.Add(asm.Location, QCodeErrorId.ASMNAME_RESERVED_AS_REGISTER);
            }
        }


        private void ValidateName(IErrorCollect ec, NY9TQCodeAsm value)
        {
            if (QCodeReservedNames.Exists(value.Name))
                ec.Add(value.Location, QCodeErrorId.ST_NAME_CAN_NOT_USE_RESERVED_NAME, value.Name);
        }
    }
}
