/*
 * Forwards register lookups by name to the QCodeProgram it wraps; that program decides what an
 * unknown name yields.
 */
using Quaneno.QCode.Compiler.VALRATRA.Model;
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    class RegisterService : IRegisterService
    {
        readonly QCodeProgram prog;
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
