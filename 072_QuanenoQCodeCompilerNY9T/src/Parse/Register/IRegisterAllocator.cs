/*
 * Assigns registers for a whole program and returns a bool result.
 */
using Quaneno.QCode.Compiler.NY9T.Model;

namespace Quaneno.QCode.Compiler.NY9T.Parse.Register
{
    interface IRegisterAllocator
    {
        bool Allocate(QCodeProgram prog);
    }
}
