/*
 * Builds the register allocator for a program and picks its list of page contexts from the
 * program's chip group.
 */
namespace Quaneno.QCode.Compiler.NY45.Processors.Registers {
    internal static class RegisterAllocatorFactory {
        public static IRegisterAllocator GetAllocator(Model.QCodeProgramOld prog) {
            // PMC94 and PMC94L share one two-page layout and PMC95 has its own two-page layout;
            // every other chip group gets four page contexts.
            switch(prog.Option.ChipGroup) {
                case ChipGroup.PMC94 :
                case ChipGroup.PMC94L :
                    // In every list the first argument counts up from 0, one context per page.
                    return new RegisterAllocator(
                        new PageRegisterContext(0, 0x1e, 0x3f, 0x30),
                        new PageRegisterContext(1, 0x10, 0x3f, 0x30));
                    
                case ChipGroup.PMC95 :
                    return new RegisterAllocator(
                        new PageRegisterContext(0, 0x1b, 0x3f, 0x30),
                        new PageRegisterContext(1, 0x08, 0x3f, 0x30));
                    
                default :
                    return new RegisterAllocator(
                        new PageRegisterContext(0, 0x24, 0x3f, 0x30),
                        new PageRegisterContext(1, 0x08, 0x3f, 0x30),
                        new PageRegisterContext(2, 0x08, 0x3f, 0x30),
                        new PageRegisterContext(3, 0x08, 0x3f, 0x30));
                    
            }
        }
    }
}
