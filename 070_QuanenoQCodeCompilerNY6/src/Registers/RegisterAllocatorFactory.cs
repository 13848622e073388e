/*
 * Builds the register allocator for a program from six page contexts, pages 0 to 5. Each page runs
 * from the program's user RAM start address for that page, taken in order from the six tuple
 * items, up to address 63. The contexts use the constructor without a priority area; for example a
 * start of 40 gives that page 24 registers.
 */
namespace Quaneno.QCode.Compiler.NY6.Registers {
    static class RegisterAllocatorFactory {
        public static  IRegisterAllocator GetAllocator(Quaneno.QCode.Compiler.NY6.Model.QCodeProgram prog)
        {
            return new NY6RegisterAllocator(new PageRegisterContext[]{
                new PageRegisterContext(page:0,
                    startAddress: prog.Context.NY6UserRamStartAddress.Item1  
                    ,endAddress:63),
                new PageRegisterContext(page:1,
                    startAddress: prog.Context.NY6UserRamStartAddress.Item2
                    ,endAddress:63),
                new PageRegisterContext(page:2,
                    startAddress: prog.Context.NY6UserRamStartAddress.Item3
                    ,endAddress:63),
                new PageRegisterContext(page:3,
                    startAddress: prog.Context.NY6UserRamStartAddress.Item4
                    ,endAddress:63),
                new PageRegisterContext(page:4,
                    startAddress: prog.Context.NY6UserRamStartAddress.Item5
                    ,endAddress:63),
                new PageRegisterContext(page:5,
                    startAddress: prog.Context.NY6UserRamStartAddress.Item6
                    ,endAddress:63),
          });
        }
    }
}
