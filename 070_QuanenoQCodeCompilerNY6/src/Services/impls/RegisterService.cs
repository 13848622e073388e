/*
 * Looks up registers by name on the shared QCodeProgram and hands the name to GetRegisterByName
 * unchanged, with no lower-casing or trimming.
 */
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Services.impls
{
    internal class RegisterService : IRegisterService
    {
        QCodeProgram prog;
        public RegisterService(QCodeProgram prog)
        {
            this.prog = prog;
        }
        public Register GetRegisterByName(string name)
        {
            return prog.GetRegisterByName(name);
        }
    }
}
