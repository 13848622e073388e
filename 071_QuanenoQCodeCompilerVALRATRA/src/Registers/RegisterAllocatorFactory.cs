/*
 * Creates the NY7 register allocator with one context per page, for pages 0 and 1. Each context
 * runs from that page's user RAM start address in the program context up to 0xFF and has no
 * priority area.
 */
using Quaneno.QCode.Compiler.VALRATRA.Model;
namespace Quaneno.QCode.Compiler.VALRATRA.Registers
{
    static class RegisterAllocatorFactory
    {
        public static IRegisterAllocator GetAllocator(QCodeProgram prog)
        {
            return new NY7RegisterAllocator(
                new PageRegisterContext[]
                {
                    new PageRegisterContext(0, prog.Context.NY7UserRamStartAddress.Item1, 0xFF),
                    new PageRegisterContext(1, prog.Context.NY7UserRamStartAddress.Item2, 0xFF),
                }
                );
        }
    }
}
