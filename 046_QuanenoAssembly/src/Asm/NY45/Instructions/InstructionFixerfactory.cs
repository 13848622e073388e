using Quaneno.Core;

namespace Quaneno.Assembly.Asm.NY45.Instructions
{
    /// <summary>
    /// Gives the instruction fixer of a chip: one that takes over the encoding of every
    /// instruction (GeneralStatement hands instructions to it instead of the instruction
    /// processor).
    /// </summary>
    internal static class InstructionFixerfactory
    {
        /// <summary>
        /// Null when the chip needs no fixer, as no chip of the NY4/NY5 back end has one: its
        /// instructions are encoded by the instruction processor, with the chip fixes of the
        /// instruction set.
        /// </summary>
        public static IInstructionFixer Create(IMicronMaskRom maskRom)
        {
            return null;
        }
    }
}
