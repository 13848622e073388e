/*
 * Looks up registers by name by forwarding to the wrapped program's GetRegisterByName, returning
 * its result unchanged.
 */
using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
    internal class RegisterService :IRegisterService
    {
        private readonly QCodeProgramOld prog;

        public RegisterService(QCodeProgramOld prog)
        {
            this.prog = prog;
        }

        public Register GetRegisterByName(string name)
        {
            return prog.GetRegisterByName(name);
        }
    }
}
