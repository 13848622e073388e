/*
 * Allocate takes the program by ref, so it can replace the caller's reference, and it returns a
 * bool.
 */
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Registers
{
    internal interface IRegisterAllocator
    {
        bool Allocate(ref QCodeProgram prog);
    }

}
