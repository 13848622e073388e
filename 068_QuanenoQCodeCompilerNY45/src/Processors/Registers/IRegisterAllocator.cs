/*
 * Allocates registers for a program, returning a boolean result.
 */
using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45.Processors.Registers
{
    interface IRegisterAllocator
    {
        bool Allocate(QCodeProgramOld prog);
    }
}
