/*
 * Allocates registers for a whole QCodeProgram, and the bool reports the outcome.
 */
using Quaneno.QCode.Compiler.NY6.Model;

namespace Quaneno.QCode.Compiler.NY6.Registers {
    interface IRegisterAllocator {
        bool Allocate(QCodeProgram prog);
    }
}
